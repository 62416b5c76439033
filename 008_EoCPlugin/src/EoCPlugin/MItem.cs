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
