// Stand-in for the engine's game namespace eoc (templates and grids of the game): plain data that
// the editor reads and writes through pointers.
namespace eoc
{
    public enum ESurfaceType
    {
        None = 0,
        Water = 1,
        Ice = 2,
        Ooze = 3,
        Fire = 4,
        Elecrified = 5,
        Oil = 6,
        Lava = 7,
        Blood = 8,
        Blood_Frozen = 9,
        Blood_Electrified = 10,
        CloudPoison = 11,
        CloudStatic = 12,
        CloudSteam = 13,
        CloudSmoke = 14,
    }

    public enum ProjectilePath
    {
        Linear = 0,
        Curved = 1,
        Barrel = 2,
    }

    public unsafe struct ItemTemplate
    {
        public ls.GameObjectTemplate Base;
        public ls.FixedString Stats;
        public ls.FixedString EquipmentStats;
    }

    public unsafe struct CharacterTemplate
    {
        public ls.GameObjectTemplate Base;
        public ls.FixedString Stats;
        public ls.FixedString Equipment;
    }

    public unsafe struct ProjectileTemplate
    {
        public ls.GameObjectTemplate Base;
        public float LifeTime;
        public float Speed;
        public float Acceleration;
        public ls.STDString CastBone;
        public ls.FixedString ImpactFX;
        public ls.FixedString TrailFX;
        public ls.FixedString BeamFX;
        public ls.FixedString PreviewPathMaterial;
        public ls.FixedString PreviewPathImpactFXValue;
        public bool RotateImpact;
        public bool IgnoreRoof;
        public bool DetachBeam;
        public bool PlayArrowImpactSFX;
        public float ImpactFXSize;
        public float PreviewPathLineRadius;
        public ProjectilePath Path;
        public float PathRadius;
        public float PathOffset;
        public int PathRepeat;

        public static ls.FixedString* GetPreviewPathImpactFX(ProjectileTemplate* template)
        {
            return &template->PreviewPathImpactFXValue;
        }

        public static void SetPreviewPathImpactFX(ProjectileTemplate* template, string value)
        {
            template->PreviewPathImpactFXValue.Set(value);
        }
    }

    public unsafe struct TerrainTemplate
    {
        public ls.GameObjectTemplate Base;
        public ls.FixedString TerrainMaterial;
        public uint LayerSettingCount;
        public GameObjects.TerrainLayerSettingBuffer LayerSettings;
        // The file of the terrain's data, beside the template's file; empty until it is saved.
        public ls.FixedString TemplateName;
    }

    public unsafe struct AiGridVisual
    {
        public enum ETextureLayer
        {
            None = 0,
            MergedMovementLayer,
            GeneratedMovementLayer,
            PaintedMovementLayer,
            DynamicMovementLayer,
            MergedVisionLayer,
            GeneratedVisionLayer,
            PaintedVisionLayer,
            DynamicVisionLayer,
            MergedProjectilesLayer,
            GeneratedProjectilesLayer,
            PaintedProjectilesLayer,
            DynamicProjectilesLayer,
            SurfaceLayer,
        }
    }
}
