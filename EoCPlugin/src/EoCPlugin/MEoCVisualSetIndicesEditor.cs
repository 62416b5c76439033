using System;
using System.ComponentModel;
using System.Drawing.Design;
using AlnoTix;
using DortaLor;

namespace EoCPlugin
{
    /// <summary>
    /// Edits which visuals and colours of its root template's visual set a character shows.
    /// From a property grid (a service provider is given) the visual set editor opens as a panel
    /// and its save writes the indices back; without a provider (batch fixes, e.g. EoCUI's
    /// "Fix visual sets") the character's indices are rewritten against the current visual set
    /// at once, without any window.
    /// </summary>
    public class MEoCVisualSetIndicesEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            MCharacter character = context != null ? context.Instance as MCharacter : null;
            if (character == null || string.IsNullOrEmpty(character.VisualSetResourceID))
                return value;

            Guid id;
            if (!Guid.TryParse(character.VisualSetResourceID, out id))
                return value;

            VisualSetResource resource = ResourceManager.Instance.GetResource(id) as VisualSetResource;
            if (resource == null)
                return value;

            MVisualSetIndices current = value as MVisualSetIndices ?? character.VisualSetIndices;
            VisualSetEditorSaveCallback callback = indices => character.VisualSetIndices = indices;
            VisualSetEditorDialogData data = new VisualSetEditorDialogData(resource, true, character.VisualResourceID, current, callback);

            if (provider == null)
            {
                // Batch fix: the indices are re-read against the set as it is now and saved.
                data.SaveVisualSetIndices();
                return character.VisualSetIndices;
            }

            PanelService service = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
            if (service != null)
            {
                VisualSetEditorDialog dialog = new VisualSetEditorDialog(true, false, "VisualSetIndicesEditor");
                dialog.SetData(data);
                service.AddNonUniquePanel(dialog, EDockState.DockRight);
                service.Show(dialog);
            }
            // The dialog saves later through the callback.
            return value;
        }
    }
}
