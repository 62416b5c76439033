/*
 * Edit model for an item template, shown in a property grid. Equipment, treasure and scripts are
 * list values stored in the template as string sequences. Each one is kept in a private cache that
 * GetList fills through a parser. The setters replace null with an empty list, write the value and
 * raise a change notification. StoreValues writes every non-null cache back, so edits made to a
 * list in place also reach the template. The helpers cast the template pointer and tear down the
 * item's gizmo or equipment.
 */
using System.ComponentModel;
using System.Linq;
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
        /// <summary>
        /// StoreValues writes back only the caches that are not null.
        /// </summary>
        private MItemEquipmentData m_EquipmentData;
        private MStringList m_Treasure;
        private MScriptList m_Scripts;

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
            // A fixed image index, hidden from the grid by Browsable(false).
            get { return 10; }
        }

        [Category("Item")]
        [Editor(typeof(MItemEquipmentDataEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(MItemEquipmentDataConverter))]
        public MItemEquipmentData EquipmentData
        {
            get { return GetList(ref m_EquipmentData, "EquipmentData", ReadEquipmentData); }
            set
            {
                MItemEquipmentData old = EquipmentData;
                m_EquipmentData = value ?? new MItemEquipmentData();
                // Slots are flattened into key/value pairs in enumeration order, for example
                // Head=Helm, Feet=Boots becomes ["Head","Helm","Feet","Boots"], the layout
                // ReadEquipmentData reads back.
                SetGameValue("EquipmentData", m_EquipmentData.Slots.SelectMany(slot => new[] { slot.Key, slot.Value }));
                NotifyPropertyChanged("EquipmentData", old);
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
        /// The name of the item's icon in the game's icon atlases.
        /// </summary>
        [Category("Item")]
        public string Icon
        {
            get { return GetString("Icon"); }
            set
            {
                string old = Icon;
                SetGameValue("Icon", value ?? string.Empty);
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
            get { return GetList(ref m_Scripts, "Scripts", ReadScripts); }
            set
            {
                MScriptList old = Scripts;
                m_Scripts = value ?? new MScriptList();
                SetGameValue("Scripts", ScriptTexts(m_Scripts));
                NotifyPropertyChanged("Scripts", old);
            }
        }

        private static MItemEquipmentData ReadEquipmentData(string[] value)
        {
            MItemEquipmentData data = new MItemEquipmentData();
            // Reads pairs; an odd trailing entry is dropped because i + 1 must stay in range. For
            // ["Head","Helm","Feet"] only Head=Helm is kept. A repeated slot keeps its last value.
            for (int i = 0; i + 1 < value.Length; i += 2)
                data.Slots[value[i]] = value[i + 1];
            return data;
        }

        /// <summary>
        /// Writes the equipment, treasure and scripts (as changed in place) into the template.
        /// </summary>
        public override void StoreValues()
        {
            // Base values are written first; a list whose cache is still null keeps the value
            // already in the template.
            base.StoreValues();
            if (m_EquipmentData != null)
                SetGameValue("EquipmentData", m_EquipmentData.Slots.SelectMany(slot => new[] { slot.Key, slot.Value }));
            if (m_Treasure != null)
                SetGameValue("Treasure", m_Treasure);
            if (m_Scripts != null)
                SetGameValue("Scripts", ScriptTexts(m_Scripts));
        }

        public eoc.ItemTemplate* GetItemTemplate()
        {
            return (eoc.ItemTemplate*)GetTemplate();
        }

        public void DestroyGizmo()
        {
            // Works on a local copy and clears the field at the end, so a second call finds null
            // and does nothing.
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
            // The equipment becomes an empty, non-null value, so a later StoreValues writes an
            // empty equipment list.
            m_EquipmentData = new MItemEquipmentData();
        }
    }
}
