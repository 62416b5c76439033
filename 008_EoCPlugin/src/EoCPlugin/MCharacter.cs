using System.ComponentModel;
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
        private int m_Level = 1;
        private MStringList m_Treasure = new MStringList();
        private MScriptList m_Scripts = new MScriptList();
        private SkillList m_Skills = new SkillList();
        private ItemList m_Items = new ItemList();
        private string m_VisualSetResourceID = string.Empty;
        private MVisualSetIndices m_VisualSetIndices = new MVisualSetIndices();
        private MStringList m_PickingPhysicsResourcesIDs = new MStringList { string.Empty, string.Empty, string.Empty };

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
            get { return m_VisualSetResourceID; }
            set
            {
                string old = m_VisualSetResourceID;
                m_VisualSetResourceID = value ?? string.Empty;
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
            get { return m_VisualSetIndices; }
            set
            {
                MVisualSetIndices old = m_VisualSetIndices;
                m_VisualSetIndices = value ?? new MVisualSetIndices();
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
            get { return m_Level; }
            set
            {
                int old = m_Level;
                m_Level = value;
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
            get { return m_PickingPhysicsResourcesIDs; }
            set
            {
                MStringList old = m_PickingPhysicsResourcesIDs;
                m_PickingPhysicsResourcesIDs = value;
                NotifyPropertyChanged("PickingPhysicsResourcesIDs", old);
            }
        }

        /// <summary>
        /// The treasure tables this object drops loot from.
        /// </summary>
        [Category("Treasure")]
        [TypeConverter(typeof(MStringListConverter))]
        public MStringList Treasure
        {
            get { return m_Treasure; }
            set
            {
                MStringList old = m_Treasure;
                m_Treasure = value ?? new MStringList();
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
            get { return m_Scripts; }
            set
            {
                MScriptList old = m_Scripts;
                m_Scripts = value ?? new MScriptList();
                NotifyPropertyChanged("Scripts", old);
            }
        }

        /// <summary>
        /// The skills the character has.
        /// </summary>
        [Category("Skills")]
        public SkillList Skills
        {
            get { return m_Skills; }
            set
            {
                SkillList old = m_Skills;
                m_Skills = value ?? new SkillList();
                NotifyPropertyChanged("Skills", old);
            }
        }

        /// <summary>
        /// The items the character carries (root templates, stats entries or items of the level).
        /// </summary>
        [Category("Items")]
        public ItemList Items
        {
            get { return m_Items; }
            set
            {
                ItemList old = m_Items;
                m_Items = value ?? new ItemList();
                NotifyPropertyChanged("Items", old);
            }
        }

        public eoc.CharacterTemplate* GetCharacterTemplate()
        {
            return (eoc.CharacterTemplate*)GetTemplate();
        }
    }
}
