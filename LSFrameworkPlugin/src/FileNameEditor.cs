/*
 * A property grid shows this editor as an ellipsis button because of the Modal style. EditValue
 * reads the filter string from the edited property's FileDialogFilterAttribute, opens a file
 * dialog that starts at the current value, and returns the path the user picked.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace DortaLor
{
    /// <summary>
    /// The file filter that the file name editor offers for a property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class FileDialogFilterAttribute : Attribute
    {
        private readonly string m_Filter;

        public FileDialogFilterAttribute(string filter)
        {
            m_Filter = filter;
        }

        public string Filter
        {
            get { return m_Filter; }
        }
    }

    /// <summary>
    /// Edits a file name property with an open-file dialog, filtered as the property's
    /// FileDialogFilterAttribute says.
    /// </summary>
    public class FileNameEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                // Without a context or property descriptor, no attribute is looked up, so the
                // catch-all filter on the next line applies.
                FileDialogFilterAttribute filter = context != null && context.PropertyDescriptor != null
                    ? (FileDialogFilterAttribute)context.PropertyDescriptor.Attributes[typeof(FileDialogFilterAttribute)]
                    : null;
                dialog.Filter = filter != null ? filter.Filter : "All files (*.*)|*.*";
                string current = value as string;
                if (!string.IsNullOrEmpty(current))
                    dialog.FileName = current;
                // Cancelling returns the incoming value unchanged, so the property keeps its old
                // file name.
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : value;
            }
        }
    }
}
