/*
 * Dialog for adding an entity name under an alignment. The constructor builds the controls and
 * fills the combo box with alignment names from the AlignmentService. Every edit, selection or
 * closing of the drop-down re-runs validation, which turns a field red while the service rejects
 * it and restores the saved colour once it passes. The Add button repeats the checks, and if they
 * pass it hands the service a new EntityData tagged with the active mod, then closes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EoCPlugin
{
    public partial class AddEntityForm : Form
    {
        private readonly AlignmentService m_AlignmentService;
        /// <summary>
        /// Both colours are read once, after the controls exist, so that validation can turn a
        /// field red and later restore its starting colour.
        /// </summary>
        private Color m_OriginalTextColor;
        private Color m_OriginalComboBoxColor;

        public AddEntityForm(AlignmentService service)
        {
            m_AlignmentService = service;

            // If building or filling the controls throws, the half-built form is disposed before
            // the exception is rethrown, so the caller never receives it.
            try
            {
                InitializeComponent();
                PopulateControls();
            }
            catch
            {
                Dispose(true);
                throw;
            }

        }

        private void PopulateControls()
        {
            // This must run after InitializeComponent, because it reads the designer-set colours
            // of the controls.
            m_OriginalTextColor = entityTextBox.ForeColor;
            m_OriginalComboBoxColor = alignmentComboBox.ForeColor;

            // BeginUpdate and EndUpdate stop repainting while the names are added one at a time.
            alignmentComboBox.BeginUpdate();
            foreach (var alignmentData in m_AlignmentService.GetAlignments())
                alignmentComboBox.Items.Add(alignmentData.AlignmentName);
            alignmentComboBox.EndUpdate();
        }

        /// <summary>
        /// Each field is judged on its own, so both can be red at once. An empty entity name is red
        /// even when the alignment is valid.
        /// </summary>
        private void ValidateAndShowErrors()
        {
            if (!string.IsNullOrEmpty(entityTextBox.Text) &&
                m_AlignmentService.CanAddEntity(entityTextBox.Text, alignmentComboBox.Text))
            {
                entityTextBox.ForeColor = m_OriginalTextColor;
            }
            else
            {
                var col = Color.Red;
                entityTextBox.ForeColor = col;
            }

            if (!string.IsNullOrEmpty(alignmentComboBox.Text) &&
                m_AlignmentService.HasAlignment(alignmentComboBox.Text))
            {
                alignmentComboBox.ForeColor = m_OriginalComboBoxColor;
            }
            else
            {
                var col = Color.Red;
                alignmentComboBox.ForeColor = col;
            }
        }

        #region Event handlers

        private void addButton_Click(object sender, EventArgs e)
        {
            var alignmentText = alignmentComboBox.Text;
            var entityText = entityTextBox.Text;

            // The colours only warn, so the click checks again in order: empty names, then unknown
            // alignment, then duplicate entity. Only when all of these pass is anything added.
            if (!string.IsNullOrEmpty(alignmentText) && !string.IsNullOrEmpty(entityText))
            {
                if (!m_AlignmentService.HasAlignment(alignmentText))
                    MessageBox.Show(this, "Incorect alignment name!", "Alignment name", MessageBoxButtons.OK);
                else if (!m_AlignmentService.CanAddEntity(entityText, alignmentText))
                   MessageBox.Show(this, "Entity is already added to an alignment in this mod or to the same alignment in another mod", "Entity name", MessageBoxButtons.OK);
                else
                {
                    var activeMod = m_AlignmentService.GetActiveMod();
                    m_AlignmentService.AddEntity(new EntityData(alignmentComboBox.Text, entityText, activeMod));
                    Close();
                }

            }
            else
                MessageBox.Show(this, "Names can't be empty!", "Names", MessageBoxButtons.OK);
        }

        private void entityTextBox_TextChanged(object sender, EventArgs e)
        {
            ValidateAndShowErrors();
        }

        private void alignmentComboBox_DrawItem(object sender, DrawItemEventArgs e)
        {

            // The index is negative when there is no item to draw, and indexing Items with it
            // would throw.
            if (e.Index < 0) return;
            var comboBox = (ComboBox)sender;
            // Selected rows get a WhiteSmoke background. The text uses the combo box's ForeColor,
            // so a red validation state also colours the list items.
            using (SolidBrush backgroundBrush = ((e.State & DrawItemState.Selected) != 0) 
                                              ? new SolidBrush(Color.WhiteSmoke) 
                                              : new SolidBrush(comboBox.BackColor))
            {
                e.Graphics.FillRectangle(backgroundBrush, e.Bounds);
            }

            using (SolidBrush textBrush = new SolidBrush(comboBox.ForeColor))
            {
                var point = new PointF(e.Bounds.X, e.Bounds.Y);
                e.Graphics.DrawString(comboBox.Items[e.Index].ToString(), e.Font, textBrush, point);
            }
        }

        private void alignmentComboBox_DropDown(object sender, EventArgs e)
        {
            // This resets the colour while the list is open so the items are not drawn red.
            // DropDownClosed then runs validation again.
            alignmentComboBox.ForeColor = m_OriginalComboBoxColor;
        }
        

        private void alignmentComboBox_DropDownClosed(object sender, EventArgs e)
        {
            ValidateAndShowErrors();
        }

        private void alignmentComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            ValidateAndShowErrors();
        }

        private void alignmentComboBox_TextChanged(object sender, EventArgs e)
        {
            ValidateAndShowErrors();
        }

        #endregion
    }
}
