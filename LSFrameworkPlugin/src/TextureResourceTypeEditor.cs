/*
 * Fills a property grid drop-down with the bank's texture resources and turns the user's choice
 * into a GUID string, keeping the old value whenever nothing is picked.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace DortaLor
{
    /// <summary>
    /// Edits a texture GUID property (a string): a drop-down list of the texture resources of the
    /// bank, by name; picking one closes the drop-down and gives its GUID.
    /// </summary>
    public class TextureResourceTypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Without the Windows Forms editor service no drop-down can be shown, so the value
            // comes back unchanged.
            IWindowsFormsEditorService service = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (service == null)
                return value;

            using (ListBox list = new ListBox { Height = 200, DisplayMember = "Name" })
            {
                foreach (TextureResource texture in ResourceManager.Instance.GetResources().Values.OfType<TextureResource>())
                {
                    int index = list.Items.Add(texture);
                    // The current value is matched as a GUID string. A non-string value reads as
                    // null and preselects nothing.
                    if (texture.GUID.ToString() == value as string)
                        list.SelectedIndex = index;
                }
                list.Click += (sender, e) => service.CloseDropDown();
                // DropDownControl returns only after the drop-down closes, so the selection is
                // final on the next line.
                service.DropDownControl(list);

                TextureResource picked = list.SelectedItem as TextureResource;
                return picked == null ? value : picked.GUID.ToString();
            }
        }
    }
}
