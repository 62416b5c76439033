/*
 * Provides property-grid editors for a character's physics resources and for arena metadata. For a
 * writable property on a live instance, PhysicsResourcesEditor reports a modal edit style. Its
 * EditValue opens a non-modal PhysicsResourcesForm for the MCharacter being edited, and it first
 * closes any open form registered under the same GUID. ArenaMetaEditor supplies only the edit
 * style and keeps the base EditValue.
 */
using System;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using DortaLor;

namespace EoCPlugin
{
    public class PhysicsResourcesEditor : UITypeEditor
    {
        /// <summary>
        /// Modal makes the property grid show an ellipsis button. A missing instance or a read-only
        /// property gets None, so no button appears.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null && !context.PropertyDescriptor.IsReadOnly)
            {
                return UITypeEditorEditStyle.Modal;
            }
            return UITypeEditorEditStyle.None;
        }
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            PhysicsResourcesForm testAfterloadForm = null;
            if (context != null && provider != null && context.Instance != null)
            {
                MCharacter pCharacter = context.Instance as MCharacter;
                if (pCharacter != null)
                {
                    // SANITY CHECK: We check if we already have a form/node with the same GUID.
                    testAfterloadForm = null;
                    if (PhysicsResourcesForm.GetPhysicsResourcesFormWithGuid(pCharacter.GUID, ref testAfterloadForm))
                    {
                        // Same guid already exists, close the current one
                        testAfterloadForm.Close();
                        testAfterloadForm = null;
                    }

                    // Show is used rather than ShowDialog, so EditValue returns at once while the
                    // form stays open, owned by the tool's main form. TopMost keeps the form above
                    // the property grid.
                    testAfterloadForm = new PhysicsResourcesForm(pCharacter);
                    testAfterloadForm.TopMost = true;
                    testAfterloadForm.Show(AlnoTix.ToolFramework.Instance.MainForm);
                }
                // Whenever context, provider and instance are present, the property value becomes
                // an empty string, even when the instance is not an MCharacter and no form opens.
                return "";
            }

            // Without a context, provider or instance, the base UITypeEditor behaviour returns the
            // value unchanged.
            return base.EditValue(context, provider, value);
        }
    }
    public class ArenaMetaEditor : UITypeEditor
    {
        /// <summary>
        /// This uses the same edit-style rule as PhysicsResourcesEditor.GetEditStyle.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null && !context.PropertyDescriptor.IsReadOnly)
            {
                return UITypeEditorEditStyle.Modal;
            }
            return UITypeEditorEditStyle.None;
        }
    }

}
