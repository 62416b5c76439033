using System.Drawing;
using System.Windows.Forms;

namespace EoCPlugin
{
    public partial class AddEntityForm
    {
        /// <summary>
        /// Требуемая переменная конструктора.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.alignmentLabel = new Label();
            this.entityNameLabel = new Label();
            this.entityTextBox = new TextBox();
            this.alignmentComboBox = new ComboBox();
            this.addButton = new Button();
            this.SuspendLayout();
            // 
            // alignmentLabel
            // 
            this.alignmentLabel.AutoSize = true;
            this.alignmentLabel.ForeColor = SystemColors.ControlLightLight;
            this.alignmentLabel.Location = new Point(44, 47);
            this.alignmentLabel.Margin = new Padding(2, 0, 2, 0);
            this.alignmentLabel.Name = "alignmentLabel";
            this.alignmentLabel.Size = new Size(53, 13);
            this.alignmentLabel.TabIndex = 0;
            this.alignmentLabel.Text = "Alignment";
            // 
            // entityNameLabel
            // 
            this.entityNameLabel.AutoSize = true;
            this.entityNameLabel.ForeColor = SystemColors.ControlLightLight;
            this.entityNameLabel.Location = new Point(239, 47);
            this.entityNameLabel.Margin = new Padding(2, 0, 2, 0);
            this.entityNameLabel.Name = "entityNameLabel";
            this.entityNameLabel.Size = new Size(62, 13);
            this.entityNameLabel.TabIndex = 1;
            this.entityNameLabel.Text = "Entity name";
            // 
            // entityTextBox
            // 
            this.entityTextBox.Location = new Point(242, 85);
            this.entityTextBox.Margin = new Padding(2);
            this.entityTextBox.Name = "entityTextBox";
            this.entityTextBox.Size = new Size(144, 20);
            this.entityTextBox.TabIndex = 3;
            this.entityTextBox.TextChanged += new System.EventHandler(this.entityTextBox_TextChanged);
            // 
            // alignmentComboBox
            // 
            this.alignmentComboBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            this.alignmentComboBox.AutoCompleteSource = AutoCompleteSource.ListItems;
            this.alignmentComboBox.DrawMode = DrawMode.OwnerDrawFixed;
            this.alignmentComboBox.FormattingEnabled = true;
            this.alignmentComboBox.Location = new Point(46, 85);
            this.alignmentComboBox.Margin = new Padding(2);
            this.alignmentComboBox.Name = "alignmentComboBox";
            this.alignmentComboBox.Size = new Size(144, 21);
            this.alignmentComboBox.TabIndex = 2;
            this.alignmentComboBox.DrawItem += new DrawItemEventHandler(this.alignmentComboBox_DrawItem);
            this.alignmentComboBox.DropDown += new System.EventHandler(this.alignmentComboBox_DropDown);
            this.alignmentComboBox.DropDownClosed += new System.EventHandler(this.alignmentComboBox_DropDownClosed);
            this.alignmentComboBox.SelectedValueChanged += new System.EventHandler(this.alignmentComboBox_SelectedValueChanged);
            this.alignmentComboBox.TextChanged += new System.EventHandler(this.alignmentComboBox_TextChanged);
            // 
            // addButton
            // 
            this.addButton.Location = new Point(303, 125);
            this.addButton.Margin = new Padding(2);
            this.addButton.Name = "addButton";
            this.addButton.Size = new Size(81, 19);
            this.addButton.TabIndex = 4;
            this.addButton.Text = "Add";
            this.addButton.UseVisualStyleBackColor = true;
            this.addButton.Click += new System.EventHandler(this.addButton_Click);
            // 
            // AddEntityForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.ControlDarkDark;
            this.ClientSize = new Size(436, 207);
            this.Controls.Add(this.addButton);
            this.Controls.Add(this.alignmentComboBox);
            this.Controls.Add(this.entityTextBox);
            this.Controls.Add(this.entityNameLabel);
            this.Controls.Add(this.alignmentLabel);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Margin = new Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddEntityForm";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Add entity";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Label alignmentLabel;
        private Label entityNameLabel;
        private TextBox entityTextBox;
        private ComboBox alignmentComboBox;
        private Button addButton;
    }
}
