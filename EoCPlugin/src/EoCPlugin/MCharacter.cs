using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Drawing.Design;
using AlnoTix;
using DortaLor;
using EoCPluginCSharp;

namespace EoCPlugin
{
    /// <summary>
    /// A character placed in a level or a character root template.
    /// </summary>
    public unsafe class MCharacter : MEoCGameObjectTemplate
    {
        private MCharacterVisualSet m_VisualSet;
        private MCharacterVisualSetRandom m_VisualSetRandom = new MCharacterVisualSetRandom();
        private MStringList m_Treasure;
        private MScriptList m_Scripts;
        private SkillList m_Skills;
        private ItemList m_Items;
        private MVisualSetIndices m_VisualSetIndices;
        private MStringList m_PickingPhysicsResourcesIDs;

        public MCharacter(EntityController controller, eoc.CharacterTemplate* clientTemplate, eoc.CharacterTemplate* serverTemplate)
            : base(controller, (ls.GameObjectTemplate*)clientTemplate, (ls.GameObjectTemplate*)serverTemplate)
        {
        }

        public override string TypeId
        {
            get { return "character"; }
        }

        [Browsable(false)]
        public override int ImageIndex
        {
            get { return 4; }
        }

        /// <summary>
        /// The visual set of a root template: the visuals and colors to choose from.
        /// </summary>
        [Category("Visual")]
        public MCharacterVisualSet VisualSet
        {
            get { return m_VisualSet; }
            set
            {
                MCharacterVisualSet old = m_VisualSet;
                m_VisualSet = value;
                NotifyPropertyChanged("VisualSet", old);
            }
        }

        /// <summary>
        /// The visuals and colors picked from the root template's visual set.
        /// </summary>
        [Category("Visual")]
        public MCharacterVisualSetRandom VisualSetRandom
        {
            get { return m_VisualSetRandom; }
            set
            {
                MCharacterVisualSetRandom old = m_VisualSetRandom;
                m_VisualSetRandom = value ?? new MCharacterVisualSetRandom();
                NotifyPropertyChanged("VisualSetRandom", old);
            }
        }

        /// <summary>
        /// The visual set resource (a GUID string) a root template chooses its visuals from;
        /// empty when it has none.
        /// </summary>
        [Category("Visual")]
        [TypeConverter(typeof(VisualSetResourceIDTypeConverter))]
        public string VisualSetResourceID
        {
            get { return GetString("VisualSetResourceID"); }
            set
            {
                string old = VisualSetResourceID;
                SetGameValue("VisualSetResourceID", value ?? string.Empty);
                NotifyPropertyChanged("VisualSetResourceID", old);
            }
        }

        /// <summary>
        /// Which visuals and colours of the visual set this character shows.
        /// </summary>
        [Category("Visual")]
        [Editor(typeof(MEoCVisualSetIndicesEditor), typeof(UITypeEditor))]
        public MVisualSetIndices VisualSetIndices
        {
            get { return GetList(ref m_VisualSetIndices, "VisualSetIndices", ReadVisualSetIndices); }
            set
            {
                MVisualSetIndices old = VisualSetIndices;
                m_VisualSetIndices = value ?? new MVisualSetIndices();
                SetGameValue("VisualSetIndices", VisualSetIndicesTexts(m_VisualSetIndices));
                NotifyPropertyChanged("VisualSetIndices", old);
            }
        }

        /// <summary>
        /// The stats entry the character is made from.
        /// </summary>
        [Category("Stats")]
        public string Stats
        {
            get
            {
                eoc.CharacterTemplate* template = GetCharacterTemplate();
                return template != null && template->Stats.mData != null ? new string(template->Stats.mData) : string.Empty;
            }
            set
            {
                string old = Stats;
                GetCharacterTemplate()->Stats.Set(value);
                NotifyPropertyChanged("Stats", old);
            }
        }

        /// <summary>
        /// The equipment entry of the stats the character is equipped from.
        /// </summary>
        [Category("Stats")]
        [Editor(typeof(EquipmentEditor), typeof(EquipmentEditor))]
        public string Equipment
        {
            get
            {
                eoc.CharacterTemplate* template = GetCharacterTemplate();
                return template != null && template->Equipment.mData != null ? new string(template->Equipment.mData) : string.Empty;
            }
            set
            {
                string old = Equipment;
                GetCharacterTemplate()->Equipment.Set(value);
                NotifyPropertyChanged("Equipment", old);
            }
        }

        /// <summary>
        /// The level the character's stats are scaled to.
        /// </summary>
        [Category("Stats")]
        public int Level
        {
            get { return GetInt("Level", 1); }
            set
            {
                int old = Level;
                SetGameValue("Level", value);
                NotifyPropertyChanged("Level", old);
            }
        }

        /// <summary>
        /// The physics resources used to pick the character while it lies, sits and is dead
        /// (in that order).
        /// </summary>
        [Category("Physics")]
        [Editor(typeof(PhysicsResourcesEditor), typeof(UITypeEditor))]
        public MStringList PickingPhysicsResourcesIDs
        {
            get { return GetList(ref m_PickingPhysicsResourcesIDs, "PickingPhysicsResourcesIDs", ReadStrings, () => new MStringList { string.Empty, string.Empty, string.Empty }); }
            set
            {
                MStringList old = PickingPhysicsResourcesIDs;
                m_PickingPhysicsResourcesIDs = value;
                if (value != null)
                    SetGameValue("PickingPhysicsResourcesIDs", value);
                NotifyPropertyChanged("PickingPhysicsResourcesIDs", old);
            }
        }

        /// <summary>
        /// The treasure tables this object drops loot from.
        /// </summary>
        [Category("Treasure")]
        [TypeConverter(typeof(MStringListTextConverter))]
        public MStringList Treasure
        {
            get { return GetList(ref m_Treasure, "Treasure", ReadStrings); }
            set
            {
                MStringList old = Treasure;
                m_Treasure = value ?? new MStringList();
                SetGameValue("Treasure", m_Treasure);
                NotifyPropertyChanged("Treasure", old);
            }
        }

        /// <summary>
        /// The scripts the object runs, each with its parameters.
        /// </summary>
        [Category("Scripts")]
        [Editor(typeof(CharacterScriptListEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(ScriptListConverter))]
        public MScriptList Scripts
        {
            get { return GetList(ref m_Scripts, "Scripts", ReadScripts); }
            set
            {
                MScriptList old = Scripts;
                m_Scripts = value ?? new MScriptList();
                SetGameValue("Scripts", ScriptTexts(m_Scripts));
                NotifyPropertyChanged("Scripts", old);
            }
        }

        /// <summary>
        /// The skills the character has.
        /// </summary>
        [Category("Skills")]
        public SkillList Skills
        {
            get { return GetList(ref m_Skills, "Skills", ReadSkills); }
            set
            {
                SkillList old = Skills;
                m_Skills = value ?? new SkillList();
                SetGameValue("Skills", m_Skills.Select(skill => skill.SkillName));
                NotifyPropertyChanged("Skills", old);
            }
        }

        /// <summary>
        /// The items the character carries (root templates, stats entries or items of the level).
        /// </summary>
        [Category("Items")]
        public ItemList Items
        {
            get { return GetList(ref m_Items, "Items", ReadItems); }
            set
            {
                ItemList old = Items;
                m_Items = value ?? new ItemList();
                SetGameValue("Items", ItemTexts(m_Items));
                NotifyPropertyChanged("Items", old);
            }
        }

        /// <summary>
        /// The combat group the character fights in (its GUID, as the combat group panel gives
        /// it); empty when it is in none.
        /// </summary>
        [Category("Combat")]
        public string CombatGroupID
        {
            get { return GetString("CombatGroupID"); }
            set
            {
                string old = CombatGroupID;
                SetGameValue("CombatGroupID", value ?? string.Empty);
                NotifyPropertyChanged("CombatGroupID", old);
            }
        }

        /// <summary>
        /// The notes of the character's combat group (its name, level and wiki texts), kept with
        /// each member as name and text pairs.
        /// </summary>
        [Browsable(false)]
        public CombatGroupMetadata CombatGroupMetadata
        {
            get
            {
                CombatGroupMetadata metadata = new CombatGroupMetadata();
                string[] value = GetGameValue("CombatGroupMetadata") ?? new string[0];
                for (int i = 0; i + 1 < value.Length; i += 2)
                    typeof(CombatGroupMetadata).GetProperty(value[i]).SetValue(metadata, value[i + 1]);
                return metadata;
            }
            set
            {
                CombatGroupMetadata old = CombatGroupMetadata;
                SetGameValue("CombatGroupMetadata", typeof(CombatGroupMetadata).GetProperties().SelectMany(p => new[] { p.Name, (string)p.GetValue(value) ?? string.Empty }));
                NotifyPropertyChanged("CombatGroupMetadata", old);
            }
        }

        private static SkillList ReadSkills(string[] value)
        {
            SkillList skills = new SkillList();
            skills.AddRange(value.Select(name => new SkillItem { SkillName = name }));
            return skills;
        }

        // Each item as its name, display name, source and amount.
        private static IEnumerable<string> ItemTexts(ItemList items)
        {
            return items.SelectMany(item => new[] { item.Name, item.DisplayName, item.ItemType.ToString(), item.Amount.ToString(CultureInfo.InvariantCulture) });
        }

        private static ItemList ReadItems(string[] value)
        {
            ItemList items = new ItemList();
            for (int i = 0; i + 3 < value.Length; i += 4)
                items.Add(new Item { Name = value[i], DisplayName = value[i + 1], ItemType = (EItemType)Enum.Parse(typeof(EItemType), value[i + 2]), Amount = int.Parse(value[i + 3], CultureInfo.InvariantCulture) });
            return items;
        }

        // The visual slots' indices and whether each is unassigned, then the colour slots'.
        private static IEnumerable<string> VisualSetIndicesTexts(MVisualSetIndices indices)
        {
            return indices.VisualSetIndexList.Select(index => index.ToString(CultureInfo.InvariantCulture)).Concat(indices.VisualSetUnassignedList.Select(unassigned => unassigned.ToString()))
                .Concat(indices.ColorIndexList.Select(index => index.ToString(CultureInfo.InvariantCulture))).Concat(indices.ColorUnassignedList.Select(unassigned => unassigned.ToString()));
        }

        private static MVisualSetIndices ReadVisualSetIndices(string[] value)
        {
            MVisualSetIndices indices = new MVisualSetIndices();
            int visuals = MVisualSetIndices.VisualSlotCount, colors = MVisualSetIndices.ColorSlotCount;
            for (int i = 0; i < visuals; ++i)
            {
                indices.VisualSetIndexList[i] = ulong.Parse(value[i], CultureInfo.InvariantCulture);
                indices.VisualSetUnassignedList[i] = bool.Parse(value[visuals + i]);
            }
            for (int i = 0; i < colors; ++i)
            {
                indices.ColorIndexList[i] = ulong.Parse(value[2 * visuals + i], CultureInfo.InvariantCulture);
                indices.ColorUnassignedList[i] = bool.Parse(value[2 * visuals + colors + i]);
            }
            return indices;
        }

        /// <summary>
        /// Writes the lists (as changed in place) into the template.
        /// </summary>
        public override void StoreValues()
        {
            base.StoreValues();
            if (m_Treasure != null)
                SetGameValue("Treasure", m_Treasure);
            if (m_Scripts != null)
                SetGameValue("Scripts", ScriptTexts(m_Scripts));
            if (m_Skills != null)
                SetGameValue("Skills", m_Skills.Select(skill => skill.SkillName));
            if (m_Items != null)
                SetGameValue("Items", ItemTexts(m_Items));
            if (m_VisualSetIndices != null)
                SetGameValue("VisualSetIndices", VisualSetIndicesTexts(m_VisualSetIndices));
            if (m_PickingPhysicsResourcesIDs != null)
                SetGameValue("PickingPhysicsResourcesIDs", m_PickingPhysicsResourcesIDs);
        }

        public eoc.CharacterTemplate* GetCharacterTemplate()
        {
            return (eoc.CharacterTemplate*)GetTemplate();
        }
    }
}
