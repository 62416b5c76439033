/*
 * Shows a small fixed dialog with the relation's first entity name, a drop-down of relation names
 * and the second entity name, and on Save replaces the relation in the AlignmentService. The
 * constructor stores the relation and the service before it builds the controls, because the two
 * labels take their text from the stored relation. Saving writes to the service only when the
 * chosen value differs from the current one.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace EoCPlugin
{
    /// <summary>
    /// Changes the value of one relation; its source, target and mod stay.
    /// </summary>
    public class EditRelationForm : Form
    {
        private readonly RelationData m_RelationData;
        private readonly AlignmentService m_AlignmentService;
        private Label sourceLabel;
        private Label targetLabel;
        private ComboBox relationComboBox;
        private Button saveButton;

        public EditRelationForm(RelationData relationData, AlignmentService service)
        {
            m_RelationData = relationData;
            m_AlignmentService = service;
            InitializeComponent();
            relationComboBox.DataSource = RelationConverter.Keys.ToList();
            relationComboBox.Text = RelationConverter.ConvertRelation(relationData.Relation);
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            // Data that belongs to a module other than the active mod needs developer permissions;
            // without them the dialog stays open and nothing changes.
            if (!AlnoTix.FileAccess.Instance.HasDeveloperPermissions() && m_RelationData.ModuleId != m_AlignmentService.GetActiveMod())
            {
                MessageBox.Show(this, "You can not edit data from inherited projects", "Can not save", MessageBoxButtons.OK);
                return;
            }
            int relation = RelationConverter.ConvertRelation(relationComboBox.Text);
            if (relation != m_RelationData.Relation)
            {
                // The old relation is removed using its old value, and a new one with the same
                // entities and module is then added; an unchanged value writes nothing, and the
                // form just closes.
                m_AlignmentService.RemoveRelation(m_RelationData.FirstEntityName, m_RelationData.SecondEntityName, m_RelationData.Relation, m_RelationData.ModuleId);
                m_AlignmentService.AddRelation(new RelationData(m_RelationData.FirstEntityName, m_RelationData.SecondEntityName, relation, m_RelationData.ModuleId));
            }
            Close();
        }

        private void InitializeComponent()
        {
            this.sourceLabel = new Label();
            this.targetLabel = new Label();
            this.relationComboBox = new ComboBox();
            this.saveButton = new Button();
            this.SuspendLayout();
            this.sourceLabel.AutoSize = true;
            this.sourceLabel.Location = new Point(12, 12);
            this.sourceLabel.Name = "sourceLabel";
            this.sourceLabel.Text = m_RelationData.FirstEntityName;
            this.relationComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.relationComboBox.Location = new Point(12, 32);
            this.relationComboBox.Name = "relationComboBox";
            this.relationComboBox.Size = new Size(120, 21);
            this.targetLabel.AutoSize = true;
            this.targetLabel.Location = new Point(12, 60);
            this.targetLabel.Name = "targetLabel";
            this.targetLabel.Text = m_RelationData.SecondEntityName;
            this.saveButton.Location = new Point(150, 30);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new Size(62, 24);
            this.saveButton.Text = "Save";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new EventHandler(this.saveButton_Click);
            this.ClientSize = new Size(226, 84);
            this.Controls.Add(this.sourceLabel);
            this.Controls.Add(this.relationComboBox);
            this.Controls.Add(this.targetLabel);
            this.Controls.Add(this.saveButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditRelationForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Edit Relation";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
