using System.ComponentModel;

namespace AlnoTix
{
    /// <summary>
    /// Options of the select mode: which kinds of objects picking may hit. GetSelections builds the
    /// engine's pick type mask from them; terrain is a separate bit that modes add when they want
    /// to hit the ground.
    /// </summary>
    public class SelectOptions
    {
        // Engine pick type bits.
        private const int ItemType = 2;
        private const int CharacterType = 4;
        private const int TriggerType = 8;
        private const int WallConstructionType = 16;
        private const int DummyType = 32;
        private const int TerrainType = 64;
        private const int ReferenceType = 128;
        private const int LightType = 256;
        private const int DecalType = 512;
        private const int GlobalDontCareType = 4096;

        public SelectOptions()
        {
            Items = true;
            Characters = true;
            Triggers = true;
            WallConstructions = true;
            Dummies = true;
            References = true;
            Lights = true;
            Decals = true;
        }

        [Category("Selectable"), Description("Items can be picked.")]
        public bool Items { get; set; }

        [Category("Selectable"), Description("Characters can be picked.")]
        public bool Characters { get; set; }

        [Category("Selectable"), Description("Triggers can be picked.")]
        public bool Triggers { get; set; }

        [Category("Selectable"), Description("Wall constructions can be picked.")]
        public bool WallConstructions { get; set; }

        [Category("Selectable"), Description("Dummies can be picked.")]
        public bool Dummies { get; set; }

        [Category("Selectable"), Description("References can be picked.")]
        public bool References { get; set; }

        [Category("Selectable"), Description("Lights can be picked.")]
        public bool Lights { get; set; }

        [Category("Selectable"), Description("Decals can be picked.")]
        public bool Decals { get; set; }

        public int GetSelections()
        {
            int types = GlobalDontCareType;
            if (Items) types |= ItemType;
            if (Characters) types |= CharacterType;
            if (Triggers) types |= TriggerType;
            if (WallConstructions) types |= WallConstructionType;
            if (Dummies) types |= DummyType;
            if (References) types |= ReferenceType;
            if (Lights) types |= LightType;
            if (Decals) types |= DecalType;
            return types;
        }

        public int GetTerrainType()
        {
            return TerrainType;
        }

        /// <summary>
        /// The pick type of a kind of object, by its template's type; a kind that no option names
        /// is of no particular type.
        /// </summary>
        public static int GetPickType(string templateType)
        {
            switch (templateType)
            {
                case "item":
                case "scenery": return ItemType;
                case "character": return CharacterType;
                case "trigger": return TriggerType;
                case "wallconstruction": return WallConstructionType;
                case "dummy": return DummyType;
                case "terrain": return TerrainType;
                case "reference": return ReferenceType;
                case "light": return LightType;
                case "decal": return DecalType;
                default: return GlobalDontCareType;
            }
        }
    }
}
