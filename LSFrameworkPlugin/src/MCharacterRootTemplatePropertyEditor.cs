/*
 * Lets a property grid pick a character root template through a modal dialog button, and falls
 * back to no editing when context is missing or the property is read-only.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;

namespace DortaLor
{
    /// <summary>
    /// A special editor to select a character root template
    /// </summary>
    public class MCharacterRootTemplatePropertyEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // None hides the edit button and Modal shows it.
            if (context == null || context.Instance == null || context.PropertyDescriptor.IsReadOnly)
                return UITypeEditorEditStyle.None;
            else
                return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// RefreshProperties.All makes the grid re-read every property after an edit. Without a
        /// context, provider or instance, the base returns the value unchanged.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context != null && provider != null && context.Instance != null)
            {
                return ITemplateManager.TemplateIDHandler("character");
            }
            return base.EditValue(context, provider, value);
        }
    }
}
