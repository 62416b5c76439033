/*
 * A small dialog that collects the name of a new alignment. The text box turns red while the name
 * is empty or already a key of the alignment service. Add, which the Enter key also triggers
 * through AcceptButton, adds an AlignmentData for the service's active mod and closes the form. An
 * invalid name shows a message and leaves the dialog open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EoCPlugin
{
    /// <summary>
    /// Asks for the name of a new alignment of the active mod. The name must be new among the
    /// alignments and entities.
    /// </summary>
    public class AddAlignmentForm : Form
    {
        private readonly AlignmentService m_AlignmentService;
        private Color m_OriginalTextColor;
        private TextBox textAlignment;
        private Label alignmentLabel;
        private Button addButton;

        public AddAlignmentForm(AlignmentService service)
        {
            m_AlignmentService = service;
            InitializeComponent();
            // Saved after InitializeComponent creates the text box, so the colour can be restored
            // once the name becomes valid again.
            m_OriginalTextColor = textAlignment.ForeColor;
        }

        public bool IsAlignmentNameValid()
        {
            // Checks the text as typed, without trimming, so surrounding spaces are part of the
            // name looked up and added.
            return !string.IsNullOrEmpty(textAlignment.Text) && !m_AlignmentService.HasKey(textAlignment.Text);
        }

        private void textAlignment_TextChanged(object sender, EventArgs e)
        {
            textAlignment.ForeColor = IsAlignmentNameValid() ? m_OriginalTextColor : Color.Red;
        }

        private void addButton_Click(object sender, EventArgs e)
        {
            // Empty is tested first so that case gets its own message; a later
            // IsAlignmentNameValid failure can then only mean the name is already taken.
            if (string.IsNullOrEmpty(textAlignment.Text))
                MessageBox.Show(this, "Names can't be empty!", "Names", MessageBoxButtons.OK);
            else if (!IsAlignmentNameValid())
                MessageBox.Show(this, "Alignment name is duplicated!", "Alignment name", MessageBoxButtons.OK);
            else
            {
                m_AlignmentService.AddAlignment(new AlignmentData(textAlignment.Text, m_AlignmentService.GetActiveMod()));
                Close();
            }
        }

        private void InitializeComponent()
        {
            this.alignmentLabel = new Label();
            this.textAlignment = new TextBox();
            this.addButton = new Button();
            this.SuspendLayout();
            this.alignmentLabel.AutoSize = true;
            this.alignmentLabel.Location = new Point(12, 9);
            this.alignmentLabel.Name = "alignmentLabel";
            this.alignmentLabel.Text = "Alignment";
            this.textAlignment.Location = new Point(12, 28);
            this.textAlignment.Name = "textAlignment";
            this.textAlignment.Size = new Size(200, 20);
            this.textAlignment.TextChanged += new EventHandler(this.textAlignment_TextChanged);
            this.addButton.Location = new Point(218, 26);
            this.addButton.Name = "addButton";
            this.addButton.Size = new Size(62, 24);
            this.addButton.Text = "Add";
            this.addButton.UseVisualStyleBackColor = true;
            this.addButton.Click += new EventHandler(this.addButton_Click);
            this.AcceptButton = this.addButton;
            this.ClientSize = new Size(292, 62);
            this.Controls.Add(this.alignmentLabel);
            this.Controls.Add(this.textAlignment);
            this.Controls.Add(this.addButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddAlignmentForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Add Alignment";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
