using System.ComponentModel;
using System.Drawing.Design;
using AlnoTix;
using DortaLor;

namespace EoCPlugin
{
    /// <summary>
    /// An item placed in a level or an item root template.
    /// </summary>
    public unsafe class MItem : MEoCGameObjectTemplate
    {
        private MItemEquipmentData m_EquipmentData = new MItemEquipmentData();
        private MStringList m_Treasure = new MStringList();
        private string m_Icon = string.Empty;
        private MScriptList m_Scripts = new MScriptList();

        public MItem(EntityController controller, eoc.ItemTemplate* clientTemplate, eoc.ItemTemplate* serverTemplate)
            : base(controller, (ls.GameObjectTemplate*)clientTemplate, (ls.GameObjectTemplate*)serverTemplate)
        {
        }

        public override string TypeId
        {
            get { return "item"; }
        }

        [Browsable(false)]
        public override int ImageIndex
        {
            get { return 10; }
        }

        [Category("Item")]
        [Editor(typeof(MItemEquipmentDataEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(MItemEquipmentDataConverter))]
        public MItemEquipmentData EquipmentData
        {
            get { return m_EquipmentData; }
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
        /// The name of the item's icon in the game's icon atlases.
        /// </summary>
        [Category("Item")]
        public string Icon
        {
            get { return m_Icon; }
            set
            {
                string old = m_Icon;
                m_Icon = value ?? string.Empty;
                NotifyPropertyChanged("Icon", old);
            }
        }

        /// <summary>
        /// The scripts the object runs, each with its parameters.
        /// </summary>
        [Category("Scripts")]
        [Editor(typeof(ItemScriptListEditor), typeof(UITypeEditor))]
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

        public eoc.ItemTemplate* GetItemTemplate()
        {
            return (eoc.ItemTemplate*)GetTemplate();
        }

        public void DestroyGizmo()
        {
            MEntityGizmo gizmo = m_Gizmo;
            if (gizmo != null)
            {
                MGizmoManager.Instance.RemoveGizmo(gizmo);
                m_Gizmo.Hide();
                m_Gizmo.Destroy();
                m_Gizmo = null;
            }
        }

        /// <summary>
        /// Drops the item's own data (equipment) before the item is cleared away.
        /// </summary>
        public void DestroyItemData()
        {
            m_EquipmentData = new MItemEquipmentData();
        }
    }
}
