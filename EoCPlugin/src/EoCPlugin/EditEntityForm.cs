/*
 * Lets the user rename an entity and move it to another alignment, showing invalid input in red
 * while they type and saving through the alignment service. The constructor builds the controls,
 * then fills them from the entity and the service's alignment list. Every text or selection change
 * reruns ValidateAndShowErrors, which recolors both inputs. Saving repeats those checks as message
 * boxes, blocks edits to another module's data without developer permissions, and passes the old
 * names with a new EntityData to EditEntity.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace EoCPlugin
{
    public class EditEntityForm : Form
    {
        /// <summary>
        /// The entity as it was when the form opened; its names are the baseline for
        /// IsEntityChanged and the key passed to EditEntity.
        /// </summary>
        private EntityData m_EntityData;
        private AlignmentService m_AlignmentService;
        /// <summary>
        /// Colors captured before validation first runs, so ValidateAndShowErrors can restore them
        /// after painting an input red.
        /// </summary>
        private System.Drawing.Color m_OriginalTextColor;
        private System.Drawing.Color m_OriginalComboBoxColor;
        private System.Windows.Forms.Button saveButton;
        private System.Windows.Forms.ComboBox alignmentComboBox;
        private System.Windows.Forms.TextBox entityTextBox;
        private System.Windows.Forms.Label entityNamelabel;
        private System.Windows.Forms.Label alignmentLabel;
        private System.ComponentModel.Container components;

        public EditEntityForm(EntityData entityData, AlignmentService alignmentService)
        {
            this.m_EntityData = entityData;
            this.m_AlignmentService = alignmentService;
            // Controls must exist before PopulateControls reads their colors and fills them.
            this.InitializeComponent();
            this.PopulateControls();
        }

        /// <summary>
        /// The base Dispose still runs even if disposing the components container throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.DisposeComponents();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
                base.Dispose(false);
        }

        private void DisposeComponents()
        {
            if (this.components != null)
                this.components.Dispose();
        }

        private void PopulateControls()
        {
            // Captured first because setting Text below fires the TextChanged handlers, which
            // already call ValidateAndShowErrors and read these colors.
            this.m_OriginalTextColor = this.entityTextBox.ForeColor;
            this.m_OriginalComboBoxColor = this.alignmentComboBox.ForeColor;
            this.alignmentComboBox.BeginUpdate();
            foreach (AlignmentData alignment in this.m_AlignmentService.GetAlignments())
            {
                this.alignmentComboBox.Items.Add(alignment.AlignmentName);
            }
            this.alignmentComboBox.Text = this.m_EntityData.AlignmentName;
            this.entityTextBox.Text = this.m_EntityData.EntityName;
            this.alignmentComboBox.EndUpdate();
            // Rerun once both fields hold their values, since the handler fired by setting the
            // combo text ran while the entity name was still empty.
            this.ValidateAndShowErrors();
        }

        private bool IsEntityChanged()
        {
            // String.Equals is ordinal and case-sensitive, so changing only letter case, e.g.
            // "Orc" to "orc", counts as a change.
            if (this.m_EntityData.EntityName.Equals(this.entityTextBox.Text) && this.m_EntityData.AlignmentName.Equals(this.alignmentComboBox.Text))
                return false;
            return true;
        }

        private bool IsEntityNameDuplicated()
        {
            String entityName = this.entityTextBox.Text;
            String alignmentName = this.alignmentComboBox.Text;
            // Case-insensitive under the current culture: "Orc" and "orc" count as the entity's
            // own name and are not flagged as duplicates of itself, unless another alignment is
            // chosen that already holds an entity of that name.
            bool sameName = 0 == String.Compare(this.m_EntityData.EntityName, entityName, StringComparison.CurrentCultureIgnoreCase)
                && (0 == String.Compare(this.m_EntityData.AlignmentName, alignmentName, StringComparison.CurrentCultureIgnoreCase)
                    || !this.m_AlignmentService.GetEntities(alignmentName, entityName).Any(e => 0 == String.Compare(e.AlignmentName, alignmentName, StringComparison.CurrentCultureIgnoreCase)
                        && 0 == String.Compare(e.EntityName, entityName, StringComparison.CurrentCultureIgnoreCase)));
            // A name equal to an alignment's name is always a duplicate, whatever sameName says.
            if (!this.m_AlignmentService.HasAlignment(entityName))
            {
                // sameName overrides a refusal from CanAddEntity, e.g. typing "orc" for the entity
                // "Orc" while keeping its alignment is accepted.
                if (this.m_AlignmentService.CanAddEntity(entityName, alignmentName) || sameName)
                    return false;
            }
            return true;
        }

        private void ValidateAndShowErrors()
        {
            String alignmentName = this.alignmentComboBox.Text;
            String entityName = this.entityTextBox.Text;

            // An unchanged entity always shows normal colors, even if its stored names would fail
            // these checks.
            if (this.IsEntityChanged() && (String.IsNullOrEmpty(entityName) || this.IsEntityNameDuplicated()))
                this.entityTextBox.ForeColor = Color.Red;
            else
                this.entityTextBox.ForeColor = this.m_OriginalTextColor;

            if (this.IsEntityChanged() && (String.IsNullOrEmpty(alignmentName) || !this.m_AlignmentService.HasAlignment(alignmentName)))
                this.alignmentComboBox.ForeColor = Color.Red;
            else
                this.alignmentComboBox.ForeColor = this.m_OriginalComboBoxColor;
        }

        /// <summary>
        /// The combo box is OwnerDrawFixed, so its items appear only through
        /// alignmentComboBox_DrawItem; the change events of both inputs are wired here to
        /// revalidation.
        /// </summary>
        private void InitializeComponent()
        {
            this.saveButton = new System.Windows.Forms.Button();
            this.alignmentComboBox = new System.Windows.Forms.ComboBox();
            this.entityTextBox = new System.Windows.Forms.TextBox();
            this.entityNamelabel = new System.Windows.Forms.Label();
            this.alignmentLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // saveButton
            // 
            this.saveButton.Location = new System.Drawing.Point(410, 164);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(108, 23);
            this.saveButton.TabIndex = 9;
            this.saveButton.Text = "Save";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // alignmentComboBox
            // 
            this.alignmentComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.alignmentComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.alignmentComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.alignmentComboBox.FormattingEnabled = true;
            this.alignmentComboBox.Location = new System.Drawing.Point(68, 115);
            this.alignmentComboBox.Name = "alignmentComboBox";
            this.alignmentComboBox.Size = new System.Drawing.Size(190, 23);
            this.alignmentComboBox.TabIndex = 8;
            this.alignmentComboBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.alignmentComboBox_DrawItem);
            this.alignmentComboBox.DropDown += new System.EventHandler(this.alignmentComboBox_DropDown);
            this.alignmentComboBox.DropDownClosed += new System.EventHandler(this.alignmentComboBox_DropDownClosed);
            this.alignmentComboBox.SelectedValueChanged += new System.EventHandler(this.alignmentComboBox_SelectedValueChanged);
            this.alignmentComboBox.TextChanged += new System.EventHandler(this.alignmentComboBox_TextChanged);
            // 
            // entityTextBox
            // 
            this.entityTextBox.Location = new System.Drawing.Point(328, 115);
            this.entityTextBox.Name = "entityTextBox";
            this.entityTextBox.Size = new System.Drawing.Size(190, 22);
            this.entityTextBox.TabIndex = 7;
            this.entityTextBox.TextChanged += new System.EventHandler(this.entityTextBox_TextChanged);
            // 
            // entityNamelabel
            // 
            this.entityNamelabel.AutoSize = true;
            this.entityNamelabel.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.entityNamelabel.Location = new System.Drawing.Point(325, 68);
            this.entityNamelabel.Name = "entityNamelabel";
            this.entityNamelabel.Size = new System.Drawing.Size(82, 17);
            this.entityNamelabel.TabIndex = 6;
            this.entityNamelabel.Text = "Entity name";
            // 
            // alignmentLabel
            // 
            this.alignmentLabel.AutoSize = true;
            this.alignmentLabel.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.alignmentLabel.Location = new System.Drawing.Point(65, 68);
            this.alignmentLabel.Name = "alignmentLabel";
            this.alignmentLabel.Size = new System.Drawing.Size(70, 17);
            this.alignmentLabel.TabIndex = 5;
            this.alignmentLabel.Text = "Alignment";
            // 
            // EditEntityForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8f, 16f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.ClientSize = new System.Drawing.Size(582, 255);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.alignmentComboBox);
            this.Controls.Add(this.entityTextBox);
            this.Controls.Add(this.entityNamelabel);
            this.Controls.Add(this.alignmentLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditEntityForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Edit Entity";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void saveButton_Click(Object sender, EventArgs e)
        {
            String alignmentName = this.alignmentComboBox.Text;
            String entityName = this.entityTextBox.Text;
            // Closing with nothing changed skips the permission check and saves nothing.
            if (!this.IsEntityChanged())
            {
                this.Close();
                return;
            }
            // Without developer permissions, only entities of the active mod can be edited; the
            // form stays open after the message.
            if (!AlnoTix.FileAccess.Instance.HasDeveloperPermissions())
            {
                Guid activeMod = this.m_AlignmentService.GetActiveMod();
                if (this.m_EntityData.ModuleId != activeMod)
                {
                    MessageBox.Show(this, "You can not edit data from inherited projects", "Can not save", MessageBoxButtons.OK);
                    return;
                }
            }
            // Checks run in this order and report only the first failure, leaving the form open
            // for correction.
            if (String.IsNullOrEmpty(this.alignmentComboBox.Text) || String.IsNullOrEmpty(entityName))
            {
                MessageBox.Show(this, "Names can't be empty!", "Names", MessageBoxButtons.OK);
            }
            else if (!this.m_AlignmentService.HasAlignment(alignmentName))
            {
                MessageBox.Show(this, "Alignment name doesn't exist!", "Alignment name", MessageBoxButtons.OK);
            }
            else if (this.IsEntityNameDuplicated())
            {
                MessageBox.Show(this, "Entity name is duplicated!", "Entity", MessageBoxButtons.OK);
            }
            else
            {
                Guid moduleId = this.m_EntityData.ModuleId;
                // The old alignment and entity names identify the entry to replace; the new
                // EntityData keeps the original ModuleId.
                this.m_AlignmentService.EditEntity(this.m_EntityData.AlignmentName, this.m_EntityData.EntityName, new EntityData(this.alignmentComboBox.Text, entityName, moduleId), moduleId);
                this.Close();
            }
        }

        private void entityTextBox_TextChanged(object sender, EventArgs e)
        {
            this.ValidateAndShowErrors();
        }

        private void alignmentComboBox_DropDown(object sender, EventArgs e)
        {
            // DrawItem paints item text in the combo's ForeColor, so the red error color is
            // cleared while the list is open; DropDownClosed revalidates and may restore it.
            this.alignmentComboBox.ForeColor = this.m_OriginalComboBoxColor;
        }

        private void alignmentComboBox_DropDownClosed(object sender, EventArgs e)
        {
            this.ValidateAndShowErrors();
        }

        private void alignmentComboBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Index is -1 when there is no item to draw, and nothing is painted then.
            if (e.Index >= 0)
            {
                ComboBox comboBox = (ComboBox)sender;
                // The selected row gets a WhiteSmoke background; other rows use the combo's own
                // back color.
                if ((e.State & DrawItemState.Selected) != DrawItemState.None)
                {
                    using (SolidBrush backBrush = new SolidBrush(Color.WhiteSmoke))
                    {
                        e.Graphics.FillRectangle(backBrush, e.Bounds);
                    }
                }
                else
                {
                    using (SolidBrush backBrush = new SolidBrush(comboBox.BackColor))
                    {
                        e.Graphics.FillRectangle(backBrush, e.Bounds);
                    }
                }

                using (SolidBrush textBrush = new SolidBrush(comboBox.ForeColor))
                {
                    Rectangle bounds = e.Bounds;
                    PointF location = new Point(bounds.X, bounds.Y);
                    e.Graphics.DrawString(comboBox.Items[e.Index].ToString(), e.Font, textBrush, location);
                }
            }
        }

        private void alignmentComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            this.ValidateAndShowErrors();
        }

        private void alignmentComboBox_TextChanged(object sender, EventArgs e)
        {
            this.ValidateAndShowErrors();
        }
    }
}
