/*
 * A Windows Forms dialog that renames an alignment record held by an alignment service. The record
 * and service come from the constructor and are read on every keystroke and Save click. While
 * typing, the text turns red for an empty or clashing name. On Save, the module permission,
 * emptiness and uniqueness are checked before the service replaces the old record with one
 * carrying the new name and the same module id.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AlnoTix;

namespace EoCPlugin
{
    public class EditAlignmentForm : Form
    {
        public EditAlignmentForm(AlignmentData alignmentData, AlignmentService alignmentService)
        {
            m_AlignmentData = alignmentData;
            m_AlignmentService = alignmentService;
            InitializeComponent();
            // Captured after the controls exist so the TextChanged handler can restore this color;
            // setting Text on the next line fires that handler, which needs this field and the
            // record already assigned.
            m_OriginalTextColor = textAlignment.ForeColor;
            textAlignment.Text = m_AlignmentData.AlignmentName;
        }

        /// <summary>
        /// True when the text is the current name, differs from it only by letter case, or is not
        /// already a key in the service. For example, "North" to "north" passes without a lookup,
        /// while "South" passes only if HasKey returns false.
        /// </summary>
        public bool IsAlignmentNameValid()
        {
            if (m_AlignmentData.AlignmentName.Equals(textAlignment.Text))
                return true;
            return (string.Compare(m_AlignmentData.AlignmentName, textAlignment.Text, StringComparison.CurrentCultureIgnoreCase) != 0 ? m_AlignmentService.HasKey(textAlignment.Text) : false) == false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    if (components != null) components.Dispose();
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
            else
            {
                base.Dispose(disposing);
            }
        }

        private void InitializeComponent()
        {
            this.alignmentLabel = new System.Windows.Forms.Label();
            this.buttonEditAlignment = new System.Windows.Forms.Button();
            this.textAlignment = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // alignmentLabel
            // 
            this.alignmentLabel.AutoSize = true;
            this.alignmentLabel.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.alignmentLabel.Location = new System.Drawing.Point(60, 72);
            this.alignmentLabel.Name = "alignmentLabel";
            this.alignmentLabel.Size = new System.Drawing.Size(70, 17);
            this.alignmentLabel.TabIndex = 5;
            this.alignmentLabel.Text = "Alignment";
            // 
            // buttonEditAlignment
            // 
            this.buttonEditAlignment.Location = new System.Drawing.Point(400, 160);
            this.buttonEditAlignment.Name = "buttonEditAlignment";
            this.buttonEditAlignment.Size = new System.Drawing.Size(121, 23);
            this.buttonEditAlignment.TabIndex = 4;
            this.buttonEditAlignment.Text = "Save";
            this.buttonEditAlignment.UseVisualStyleBackColor = true;
            this.buttonEditAlignment.Click += new System.EventHandler(this.buttonSaveAlignment_Click);
            // 
            // textAlignment
            // 
            this.textAlignment.Location = new System.Drawing.Point(60, 107);
            this.textAlignment.Name = "textAlignment";
            this.textAlignment.Size = new System.Drawing.Size(462, 22);
            this.textAlignment.TabIndex = 3;
            this.textAlignment.TextChanged += new System.EventHandler(this.textAlignment_TextChanged);
            // 
            // EditAlignmentForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.ClientSize = new System.Drawing.Size(582, 255);
            this.Controls.Add(this.alignmentLabel);
            this.Controls.Add(this.buttonEditAlignment);
            this.Controls.Add(this.textAlignment);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditAlignmentForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Edit Alignment";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void buttonSaveAlignment_Click(object sender, EventArgs e)
        {
            // Without developer permissions, only records whose module matches the active module
            // may be saved.
            if(!FileAccess.Instance.HasDeveloperPermissions())
            {
                Guid activeMod = m_AlignmentService.GetActiveMod();
                if (m_AlignmentData.ModuleId != activeMod)
                {
                    System.Windows.Forms.MessageBox.Show(this, "You can not edit data from inherited projects", "Can not save", System.Windows.Forms.MessageBoxButtons.OK);
                    return;
                }
            }
            if (string.IsNullOrEmpty(textAlignment.Text))
            {
                System.Windows.Forms.MessageBox.Show(this, "Name can't be empty!", "Alignment name", System.Windows.Forms.MessageBoxButtons.OK);
                return;
            }
            if (!IsAlignmentNameValid())
            {
                System.Windows.Forms.MessageBox.Show(this, "Name should be unique!", "Alignment name", System.Windows.Forms.MessageBoxButtons.OK);
                return;
            }
            // An unchanged name closes without calling the service, but a case-only change is
            // still saved.
            if (m_AlignmentData.AlignmentName != textAlignment.Text)
            {
                Guid moduleId = m_AlignmentData.ModuleId;
                m_AlignmentService.EditAlignment(m_AlignmentData, new AlignmentData(textAlignment.Text, moduleId));
            }
            Close();
        }

        private void textAlignment_TextChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(textAlignment.Text) || (!IsAlignmentNameValid()))
            {
                textAlignment.ForeColor = Color.Red;
                return;
            }
            textAlignment.ForeColor = m_OriginalTextColor;
        }

        AlignmentData m_AlignmentData;
        AlignmentService m_AlignmentService;
        System.Drawing.Color m_OriginalTextColor;
        private System.Windows.Forms.Label alignmentLabel;
        private System.Windows.Forms.Button buttonEditAlignment;
        private System.Windows.Forms.TextBox textAlignment;
        private System.ComponentModel.Container components = null;
    }
}
