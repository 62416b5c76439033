using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using EoCPluginCSharp;

namespace EoCPlugin
{
    /// <summary>
    /// Provides an editor for selecting a parent stats trigger.
    /// </summary>
    public partial class AreaStatsTriggerParentGuidEditor : UITypeEditor
    {
        #region Private Members
        /// <summary>
        /// Handed to the selection window on each edit as its list of choices.
        /// </summary>
        List<StatsTrigger> m_TriggersList;

        string m_EntityType = "trigger";
        string m_ControllerType = "Triggers";
        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor.
        /// </summary>
        public AreaStatsTriggerParentGuidEditor()
        {
            this.m_TriggersList = new List<StatsTrigger>();
        }
        #endregion

        #region Overridden Methods
        /// <summary>
        /// Gets the editor style supported by this editor.
        /// </summary>
        /// <param name="context">An <see cref="System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
        /// <returns>A <see cref="UITypeEditorEditStyle"/> enum value indicating the supported editor style.</returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Only an existing instance with a writable property gets the modal button. Read-only
            // properties show no editor button.
            if (context != null && context.Instance != null && !context.PropertyDescriptor.IsReadOnly)
            {
                return UITypeEditorEditStyle.Modal;
            }
            return UITypeEditorEditStyle.None;
        }

        /// <summary>
        /// Edits the specified object's value using the specified window service.
        /// </summary>
        /// <param name="context">An <see cref="System.ComponentModel.ITypeDescriptorContext"/> that can be used to gain additional context information.</param>
        /// <param name="provider">A <see cref="System.IServiceProvider"/> that this editor can use to obtain services.</param>
        /// <param name="value">The object to edit.</param>
        /// <returns>The new value of the object.</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context != null && provider != null && context.Instance != null)
            {
                string currentGuid = "";

                // if the value is a guid, treat it as a entity
                Guid valueGuid;
                // The result starts empty and keeps the current value only if it parses as a GUID.
                // A non-GUID value therefore comes back as "" even when the dialog is cancelled.
                if (Guid.TryParse(value.ToString(), out valueGuid))
                {
                    currentGuid = value.ToString();
                }

                // The triggers are gathered before the window is built, because the window takes
                // the list at construction.
                GatherStatTriggersInLevel();

                ParentTriggerSelectionWindow window = new ParentTriggerSelectionWindow(this.m_TriggersList);
                // Topmost keeps the WPF dialog above the Windows Forms property grid that opened
                // it.
                window.Topmost = true;
                window.ShowDialog();

                // DialogResult is a nullable bool. Only an explicit true takes the selection;
                // cancelling or closing keeps the earlier GUID or "".
                if ((window.DialogResult.HasValue) && (window.DialogResult.Value == true))
                {
                    currentGuid = window.Selection.Guid;
                }
                return currentGuid;
            }
            // Without a context, a provider or an instance, the base editor handles the call, and
            // the base UITypeEditor returns the value unchanged.
            return base.EditValue(context, provider, value);
        }
        #endregion
    }
}
