/*
 * Creates and tears down item objects for the game editor and shows their equipment data in a
 * property grid. A single lazily created controller registers the "item" and "scenery" template
 * types. It builds each object from its native template, picking MScenery or MItem by type id, and
 * destroys each item's gizmo and data before the base Clear. For equipment data, the converter
 * shows a one-line summary, and the editor opens a dialog only when the property is writable and
 * the template's equipment stats string is empty.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using AlnoTix;
using DortaLor;
using System.Drawing.Design;
using System.Windows.Forms;

namespace EoCPlugin
{
    public partial class MItemManager : MGameObjectController
    {
        private static MItemManager s_Instance;
        /// <summary>
        /// Created on first read; the constructor is private, so this getter is the only way to
        /// obtain the controller.
        /// </summary>
        public static MItemManager Instance { get { if (s_Instance == null) s_Instance = new MItemManager(); return s_Instance; } }
        public override string Name { get { return "Items"; } }
        public override bool HasLocals { get { return true; } }
        public override bool HasGlobals { get { return true; } }

        public override void Clear()
        {
            foreach (Entity ent in Objects.Values)
            {
                if (ent is MItem item)
                {
                    // Each MItem's gizmo and item data are destroyed while Objects still holds it,
                    // and only afterwards does base.Clear run.
                    item.DestroyGizmo();
                    item.DestroyItemData();
                }
            }
            base.Clear();
        }

        public virtual unsafe void UnfadeActiveItems()
        {
            ecl.ItemManager* manager;
            // The manager is fetched from the client on every call rather than cached.
            manager = GetManager();
            Module1.UnfadeActiveItems(manager);
        }

        private MItemManager()
        {
            DefaultXML = "items-";
            AddTemplateType("item");
            AddTemplateType("scenery");
        }

        protected override unsafe Entity CreateObject(EntityController owner, ls.GameObjectTemplate* template)
        {
            // The type id is read from the template's character buffer; "scenery" yields MScenery,
            // and every other type, such as "item", yields MItem.
            if (new string(template->mTypeId.mData) == "scenery")
                return new MScenery(owner, (eoc.ItemTemplate*)template, null);
            return new MItem(owner, (eoc.ItemTemplate*)template, null);
        }

		private unsafe ecl.ItemManager* GetManager()
		{
			return Module1.GetItemManager(Module1.Client);
		}
	}
	
	public class MItemEquipmentDataConverter : TypeConverter
	{
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
		{
			// Only conversion to string is offered, so the grid shows text but cannot parse a
			// value back.
			return destType == typeof(string);
		}

        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
			MItemEquipmentData data;
			data = (MItemEquipmentData)value;
            // Contents are never shown: empty data shows "", and anything else shows the fixed
            // summary below.
            if (data.IsEmpty())
            {
                return "";
            }

            return "Equipment data filled in";
        }

    }

    public class MItemEquipmentDataEditor : UITypeEditor
    {

        public override unsafe UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null)
            {
                MItem item = context.Instance as MItem;
                // Modal editing needs a writable property, an MItem instance and an equipment
                // stats string of length zero; a length of 5, for example, gives None, so no edit
                // button appears.
                if (!context.PropertyDescriptor.IsReadOnly && item != null && Module1.GetFixedStringLength(Module1.GetEquipmentStats((GameObjects.GameObjectTemplate*)item.GetItemTemplate())) == 0u)
                {
                    return UITypeEditorEditStyle.Modal;
                }
            }
            return UITypeEditorEditStyle.None;
        }

        public override unsafe object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
			MItem item;
			item = context.Instance as MItem;
            // This repeats the stats check from GetEditStyle, without the read-only test; when it
            // fails, nothing opens.
            if (item != null && Module1.GetFixedStringLength(Module1.GetEquipmentStats((GameObjects.GameObjectTemplate*)item.GetItemTemplate())) == 0u)
            {
                // Show returns without waiting for the dialog, so the value handed back is the one
                // passed in.
                new MItemEquipmentEditorDialog(item).Show(ToolFramework.Instance.MainForm);
            }
            return value;
        }
    }
}
