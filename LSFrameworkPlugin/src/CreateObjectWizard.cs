/*
 * Dialog that copies an existing entity under a new name. The source is the template whose id was
 * passed in or, for an empty id, the first selected object. It is looked up again on each access,
 * so the constructor's defaults and the copy made on OK can come from different selections. The
 * constructor offers the source's type as the only choice and proposes its name plus "_Copy". OK
 * rejects an empty name and keeps the dialog open; otherwise it calls CreateObject, reports a
 * failure through the message service and closes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// Makes a new template from the chosen palette entry.
    /// </summary>
    public class CreateObjectWizard : System.Windows.Forms.Form
    {
        protected ComboBox cbbType;
        protected TextBox txtName;
        protected Button btnOK;
        protected Button btnCancel;
        private readonly Guid m_SourceTemplate;

        public CreateObjectWizard()
            : this(Guid.Empty)
        {
        }

        /// <summary>
        /// The new object copies the template with that id; an empty id makes a copy of the
        /// selected object.
        /// </summary>
        public CreateObjectWizard(Guid sourceTemplate)
        {
            m_SourceTemplate = sourceTemplate;
            Text = "Create object";
            cbbType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
            txtName = new TextBox { Dock = DockStyle.Top };
            btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            btnOK.Click += new EventHandler(btnOK_Click);
            Controls.Add(txtName);
            Controls.Add(cbbType);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Height = 160;

            // With no source, the type list stays empty and the name box stays blank.
            Entity source = SourceEntity;
            if (source != null)
            {
                cbbType.Items.Add(source.TypeId);
                cbbType.SelectedIndex = 0;
                txtName.Text = source.Name + "_Copy";
            }
        }

        private Entity SourceEntity
        {
            get
            {
                if (m_SourceTemplate != Guid.Empty)
                    return EntityRegistry.Instance.GetObject(m_SourceTemplate);
                // Yields null when nothing is selected or when the first selected item is not an
                // Entity.
                return SelectionManager.Instance.CurrentSelection.Count > 0 ? SelectionManager.Instance.CurrentSelection[0] as Entity : null;
            }
        }

        /// <summary>
        /// Makes the object under the typed name: a root template as source gives a new root
        /// template of the loaded module; a wizard without a source has nothing to copy.
        /// </summary>
        protected virtual bool CreateObject(string type, string name)
        {
            Entity source = SourceEntity;
            if (source == null)
                return false;
            MGameObjectTemplate template = source as MGameObjectTemplate;
            if (template != null && template.IsRootTemplate())
                return FrameworkPlugin.TemplateManager.CreateRootTemplate(type, template, name) != null;
            // Any other source, a non-root template included, is cloned and the clone renamed; a
            // clone that is not an Entity counts as a failure.
            Entity copy = source.Clone(true) as Entity;
            if (copy == null)
                return false;
            copy.Rename(name);
            return true;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtName.Text))
            {
                MessageBox.Show("Please enter a name.");
                // Clearing the result stops the OK button's DialogResult from closing the form, so
                // the user can still type a name.
                DialogResult = DialogResult.None;
                return;
            }
            if (!CreateObject(cbbType.SelectedItem as string, txtName.Text))
                ToolFramework.Instance.MessageService.PostErrorMessage("The object \"" + txtName.Text + "\" could not be created.");
            // The dialog closes after a failed create as well; the error is only posted.
            Close();
        }
    }
}
