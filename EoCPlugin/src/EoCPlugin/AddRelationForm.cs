/*
 * Lets a user choose a source entity, a value and a target entity from lists supplied by
 * AlignmentService, then adds a RelationData for the active mod once the Add checks pass. The
 * source and target selection handlers each rebuild the other box's list so that it leaves out the
 * entity just chosen, then recolor both boxes and refresh the opposite-direction fields.
 * Validation results appear only through each box's ForeColor, which the owner-draw handler also
 * uses for list items and which the dropdown handlers reset and reapply. The constructor order
 * matters: store the service, create the controls, then bind data and attach the two stored
 * selection handlers, which detach and reattach each other around their own programmatic changes.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;

namespace EoCPlugin
{
    /// <summary>
    /// Dialog that adds a relation between two alignment entities to the active mod, and optionally
    /// the opposite relation. Invalid or duplicate input is shown by painting the source and target
    /// text red.
    /// </summary>
    public class AddRelationForm : Form
    {
        /// <summary>
        /// Every list, check and add in the form goes through this service, which is the only
        /// source of entity keys and existing relations.
        /// </summary>
        private AlignmentService m_AlignmentService;

        /// <summary>
        /// These two hold the ForeColor each entity box had after binding, and
        /// ValidateAndShowErrors and the DropDown handlers write them back to undo the red.
        /// </summary>
        private System.Drawing.Color m_OriginalSourceComboBoxColor;
        private System.Drawing.Color m_OriginalTargetComboBoxColor;
        private EventHandler m_SourceSelectedValueChanged;
        private EventHandler m_TargetSelectedValueChanged;

        /// <summary>
        /// Read-only boxes filled by UpdateOppositeRelation, and their text, not the main combo
        /// boxes, supplies the opposite pair when Add runs.
        /// </summary>
        private TextBox targetMutualTextBox;
        private TextBox sourceMutualTextBox;
        private GroupBox groupBoxOppositeDirection;
        private ComboBox sourceComboBox;
        private ComboBox targetComboBox;
        private ComboBox relationComboBox;
        private Label sourceLabel;
        private Label targetLabel;
        private Label relationLabel;
        private CheckBox mutuallyCheckBox;
        private Label relationMutualLabel;
        private Label targetMutualLabel;
        private Label sourceMutualLabel;
        /// <summary>
        /// Has a bound list only while the Mutually box is checked, and a null DataSource
        /// otherwise.
        /// </summary>
        private ComboBox relationMutualComboBox;
        private Button addButton;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// The service must be set before PopulateControls runs, because that method reads entity
        /// keys from it.
        /// </summary>
        public AddRelationForm(AlignmentService service)
        {
            this.m_AlignmentService = service;
            // The controls must exist before PopulateControls binds data to them and attaches
            // handlers.
            InitializeComponent();
            this.PopulateControls();
        }

        /// <summary>
        /// Only the designer container is released here; the base call also disposes the controls
        /// held in Controls.
        /// </summary>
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

        private void PopulateControls()
        {
            // relationComboBox is a DropDownList, so its Text can only become one of these keys,
            // and setting Text to the default key selects the Neutral item.
            this.relationComboBox.DataSource = RelationConverter.Keys;
            relationComboBox.Text = RelationConverter.GetDefaultKey();
            // The target list must be built after this line, because it excludes whatever the
            // source box shows once it is bound.
            this.sourceComboBox.DataSource = m_AlignmentService.GetKeysExcept("");
            // Leaving out the current source here keeps an entity from being picked as both source
            // and target.
            this.targetComboBox.DataSource = m_AlignmentService.GetKeysExcept(this.sourceComboBox.Text);
            // The opposite-direction fields stay disabled until the Mutually box is checked, and
            // mutuallyCheckBox_CheckStateChanged keeps them in step from then on.
            groupBoxOppositeDirection.Enabled = false;

            // These colors are captured before ValidateAndShowErrors can turn the text red, so
            // they hold the color to restore later.
            var originalSourceComboBoxColor = this.sourceComboBox.ForeColor;
            this.m_OriginalSourceComboBoxColor = originalSourceComboBoxColor;

            var originalTargetComboBoxColor = this.targetComboBox.ForeColor;
            this.m_OriginalTargetComboBoxColor = originalTargetComboBoxColor;

            // The delegates are kept in fields so the handlers can unsubscribe and resubscribe the
            // same instances.
            this.m_SourceSelectedValueChanged = this.sourceComboBox_SelectedValueChanged;
            this.m_TargetSelectedValueChanged = this.targetComboBox_SelectedValueChanged;

            // Subscribing only after the DataSource assignments above means binding the initial
            // lists does not run these handlers.
            this.sourceComboBox.SelectedValueChanged += m_SourceSelectedValueChanged;
            this.targetComboBox.SelectedValueChanged += m_TargetSelectedValueChanged;

            // This runs once on open, so an initial pair that already has a relation shows red at
            // once.
            ValidateAndShowErrors();
        }

        /// <summary>
        /// Re-colors both entity boxes. A duplicate relation marks both boxes, because the fault
        /// lies in the pair rather than in either name.
        /// </summary>
        private void ValidateAndShowErrors()
        {
            // Computed once and applied to both boxes, so a duplicate always marks source and
            // target together.
            var hasDuplicatedRelation = HasDuplicatedRelation();

            // A source passes only if it is non-empty, is a key known to the service, and is not
            // part of a duplicate pair. For example, typed text that matches no key turns red even
            // when the target is fine.
            var sourceComboBoxTextIsOk = !hasDuplicatedRelation
                                         && !string.IsNullOrEmpty(this.sourceComboBox.Text)
                                         && m_AlignmentService.HasKey(this.sourceComboBox.Text);

            if (sourceComboBoxTextIsOk)
            {
                this.sourceComboBox.ForeColor = m_OriginalSourceComboBoxColor;
            }
            else
            {
                var incorrectTextColor = Color.Red;
                this.sourceComboBox.ForeColor = incorrectTextColor;
            }

            // The target follows the same three conditions as the source.
            var targetComboBoxTextIsOk = !hasDuplicatedRelation
                                         && !string.IsNullOrEmpty(this.targetComboBox.Text)
                                         && m_AlignmentService.HasKey(this.targetComboBox.Text);

            if (targetComboBoxTextIsOk)
            {
                this.targetComboBox.ForeColor = m_OriginalTargetComboBoxColor;
            }
            else
            {
                var incorrectTextColor = Color.Red;
                this.targetComboBox.ForeColor = incorrectTextColor;
            }
        }

        /// <summary>
        /// Returns false when either side is empty. Empty text is flagged separately in
        /// ValidateAndShowErrors.
        /// </summary>
        private bool HasDuplicatedRelation()
        {
            // Only the main value box feeds this check; the opposite-direction value is checked
            // only when Add is clicked.
            if (!string.IsNullOrEmpty(this.sourceComboBox.Text) && !string.IsNullOrEmpty(this.targetComboBox.Text))
            {
                // Any existing source-target pair in the current mod counts as a duplicate,
                // whatever its value. In another mod it counts only when the value is the same.
                return m_AlignmentService.CurrentModHasRelation(this.sourceComboBox.Text, this.targetComboBox.Text)
                       || m_AlignmentService.OtherModHasRelationWithSameValue(this.sourceComboBox.Text, this.targetComboBox.Text, RelationConverter.ConvertRelation(this.relationComboBox.Text));
            }

            return false;
        }

        /// <summary>
        /// Mirrors the main pair, with source and target swapped, into the read-only
        /// opposite-direction fields.
        /// </summary>
        private void UpdateOppositeRelation()
        {
            // Called from the checkbox handler and from both selection handlers, so the mirrored
            // fields follow each of those changes.
            if (this.mutuallyCheckBox.Checked)
            {
                // For example, source A and target B give an opposite pair of source B and target
                // A.
                this.sourceMutualTextBox.Text = this.targetComboBox.Text;
                this.targetMutualTextBox.Text = this.sourceComboBox.Text;
                // Rebinding resets the opposite value to the default each time source or target
                // changes.
                this.relationMutualComboBox.DataSource = RelationConverter.Keys;
                relationMutualComboBox.Text = RelationConverter.GetDefaultKey();
            }
            else
            {
                this.sourceMutualTextBox.Text = "";
                this.targetMutualTextBox.Text = "";
                // A null DataSource empties the list, so relationMutualComboBox.Text becomes
                // empty.
                this.relationMutualComboBox.DataSource = null;
            }
        }

        /// <summary>
        /// Creates and lays out the controls and wires the DrawItem, DropDown, DropDownClosed,
        /// click and checkbox events; the source and target SelectedValueChanged handlers are
        /// attached later in PopulateControls.
        /// </summary>
        private void InitializeComponent()
        {
            this.sourceComboBox = new System.Windows.Forms.ComboBox();
            this.targetComboBox = new System.Windows.Forms.ComboBox();
            this.relationComboBox = new System.Windows.Forms.ComboBox();
            this.sourceLabel = new System.Windows.Forms.Label();
            this.targetLabel = new System.Windows.Forms.Label();
            this.relationLabel = new System.Windows.Forms.Label();
            this.mutuallyCheckBox = new System.Windows.Forms.CheckBox();
            this.relationMutualLabel = new System.Windows.Forms.Label();
            this.targetMutualLabel = new System.Windows.Forms.Label();
            this.sourceMutualLabel = new System.Windows.Forms.Label();
            this.relationMutualComboBox = new System.Windows.Forms.ComboBox();
            this.addButton = new System.Windows.Forms.Button();
            this.groupBoxOppositeDirection = new System.Windows.Forms.GroupBox();
            this.targetMutualTextBox = new System.Windows.Forms.TextBox();
            this.sourceMutualTextBox = new System.Windows.Forms.TextBox();
            this.groupBoxOppositeDirection.SuspendLayout();
            this.SuspendLayout();
            // 
            // sourceComboBox
            // 
            this.sourceComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.sourceComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.sourceComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.sourceComboBox.FormattingEnabled = true;
            this.sourceComboBox.Location = new System.Drawing.Point(27, 71);
            this.sourceComboBox.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.sourceComboBox.Name = "sourceComboBox";
            this.sourceComboBox.Size = new System.Drawing.Size(144, 21);
            this.sourceComboBox.TabIndex = 5;
            this.sourceComboBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.comboBox_DrawItem);
            this.sourceComboBox.DropDown += new System.EventHandler(this.sourceComboBox_DropDown);
            this.sourceComboBox.DropDownClosed += new System.EventHandler(this.sourceComboBox_DropDownClosed);
            // 
            // targetComboBox
            // 
            this.targetComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.targetComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.targetComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.targetComboBox.FormattingEnabled = true;
            this.targetComboBox.Location = new System.Drawing.Point(262, 71);
            this.targetComboBox.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.targetComboBox.Name = "targetComboBox";
            this.targetComboBox.Size = new System.Drawing.Size(144, 21);
            this.targetComboBox.TabIndex = 7;
            this.targetComboBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.comboBox_DrawItem);
            this.targetComboBox.DropDown += new System.EventHandler(this.targetComboBox_DropDown);
            this.targetComboBox.DropDownClosed += new System.EventHandler(this.targetComboBox_DropDownClosed);
            // 
            // relationComboBox
            // 
            this.relationComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.relationComboBox.FormattingEnabled = true;
            this.relationComboBox.Location = new System.Drawing.Point(189, 71);
            this.relationComboBox.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.relationComboBox.Name = "relationComboBox";
            this.relationComboBox.Size = new System.Drawing.Size(54, 21);
            this.relationComboBox.TabIndex = 6;
            this.relationComboBox.DropDown += new System.EventHandler(this.relationComboBox_DropDown);
            this.relationComboBox.DropDownClosed += new System.EventHandler(this.relationComboBox_DropDownClosed);
            this.relationComboBox.SelectedValueChanged += new System.EventHandler(this.relationComboBox_SelectedValueChanged);
            // 
            // sourceLabel
            // 
            this.sourceLabel.AutoSize = true;
            this.sourceLabel.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.sourceLabel.Location = new System.Drawing.Point(27, 34);
            this.sourceLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.sourceLabel.Name = "sourceLabel";
            this.sourceLabel.Size = new System.Drawing.Size(41, 13);
            this.sourceLabel.TabIndex = 8;
            this.sourceLabel.Text = "Source";
            // 
            // targetLabel
            // 
            this.targetLabel.AutoSize = true;
            this.targetLabel.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.targetLabel.Location = new System.Drawing.Point(260, 34);
            this.targetLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.targetLabel.Name = "targetLabel";
            this.targetLabel.Size = new System.Drawing.Size(38, 13);
            this.targetLabel.TabIndex = 9;
            this.targetLabel.Text = "Target";
            // 
            // relationLabel
            // 
            this.relationLabel.AutoSize = true;
            this.relationLabel.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.relationLabel.Location = new System.Drawing.Point(187, 34);
            this.relationLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.relationLabel.Name = "relationLabel";
            this.relationLabel.Size = new System.Drawing.Size(34, 13);
            this.relationLabel.TabIndex = 10;
            this.relationLabel.Text = "Value";
            // 
            // mutuallyCheckBox
            // 
            this.mutuallyCheckBox.AutoSize = true;
            this.mutuallyCheckBox.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.mutuallyCheckBox.Location = new System.Drawing.Point(27, 124);
            this.mutuallyCheckBox.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.mutuallyCheckBox.Name = "mutuallyCheckBox";
            this.mutuallyCheckBox.Size = new System.Drawing.Size(65, 17);
            this.mutuallyCheckBox.TabIndex = 11;
            this.mutuallyCheckBox.Text = "Mutually";
            this.mutuallyCheckBox.UseVisualStyleBackColor = true;
            this.mutuallyCheckBox.CheckStateChanged += new System.EventHandler(this.mutuallyCheckBox_CheckStateChanged);
            // 
            // relationMutualLabel
            // 
            this.relationMutualLabel.AutoSize = true;
            this.relationMutualLabel.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.relationMutualLabel.Location = new System.Drawing.Point(187, 158);
            this.relationMutualLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.relationMutualLabel.Name = "relationMutualLabel";
            this.relationMutualLabel.Size = new System.Drawing.Size(34, 13);
            this.relationMutualLabel.TabIndex = 17;
            this.relationMutualLabel.Text = "Value";
            // 
            // targetMutualLabel
            // 
            this.targetMutualLabel.AutoSize = true;
            this.targetMutualLabel.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.targetMutualLabel.Location = new System.Drawing.Point(260, 158);
            this.targetMutualLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.targetMutualLabel.Name = "targetMutualLabel";
            this.targetMutualLabel.Size = new System.Drawing.Size(38, 13);
            this.targetMutualLabel.TabIndex = 16;
            this.targetMutualLabel.Text = "Target";
            // 
            // sourceMutualLabel
            // 
            this.sourceMutualLabel.AutoSize = true;
            this.sourceMutualLabel.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.sourceMutualLabel.Location = new System.Drawing.Point(27, 158);
            this.sourceMutualLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.sourceMutualLabel.Name = "sourceMutualLabel";
            this.sourceMutualLabel.Size = new System.Drawing.Size(41, 13);
            this.sourceMutualLabel.TabIndex = 15;
            this.sourceMutualLabel.Text = "Source";
            // 
            // relationMutualComboBox
            // 
            this.relationMutualComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.relationMutualComboBox.FormattingEnabled = true;
            this.relationMutualComboBox.Location = new System.Drawing.Point(170, 50);
            this.relationMutualComboBox.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.relationMutualComboBox.Name = "relationMutualComboBox";
            this.relationMutualComboBox.Size = new System.Drawing.Size(54, 21);
            this.relationMutualComboBox.TabIndex = 14;
            // 
            // addButton
            // 
            this.addButton.Location = new System.Drawing.Point(348, 254);
            this.addButton.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(56, 19);
            this.addButton.TabIndex = 18;
            this.addButton.Text = "Add";
            this.addButton.UseVisualStyleBackColor = true;
            this.addButton.Click += new System.EventHandler(this.addButton_Click);
            // 
            // groupBoxOppositeDirection
            // 
            this.groupBoxOppositeDirection.Controls.Add(this.targetMutualTextBox);
            this.groupBoxOppositeDirection.Controls.Add(this.sourceMutualTextBox);
            this.groupBoxOppositeDirection.Controls.Add(this.relationMutualComboBox);
            this.groupBoxOppositeDirection.Location = new System.Drawing.Point(19, 145);
            this.groupBoxOppositeDirection.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.groupBoxOppositeDirection.Name = "groupBoxOppositeDirection";
            this.groupBoxOppositeDirection.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.groupBoxOppositeDirection.Size = new System.Drawing.Size(393, 93);
            this.groupBoxOppositeDirection.TabIndex = 19;
            this.groupBoxOppositeDirection.TabStop = false;
            // 
            // targetMutualTextBox
            // 
            this.targetMutualTextBox.Location = new System.Drawing.Point(243, 50);
            this.targetMutualTextBox.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.targetMutualTextBox.Name = "targetMutualTextBox";
            this.targetMutualTextBox.ReadOnly = true;
            this.targetMutualTextBox.Size = new System.Drawing.Size(144, 20);
            this.targetMutualTextBox.TabIndex = 1;
            // 
            // sourceMutualTextBox
            // 
            this.sourceMutualTextBox.Location = new System.Drawing.Point(8, 50);
            this.sourceMutualTextBox.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.sourceMutualTextBox.Name = "sourceMutualTextBox";
            this.sourceMutualTextBox.ReadOnly = true;
            this.sourceMutualTextBox.Size = new System.Drawing.Size(144, 20);
            this.sourceMutualTextBox.TabIndex = 0;
            // 
            // AddRelationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.ClientSize = new System.Drawing.Size(436, 288);
            this.Controls.Add(this.addButton);
            this.Controls.Add(this.relationMutualLabel);
            this.Controls.Add(this.targetMutualLabel);
            this.Controls.Add(this.sourceMutualLabel);
            this.Controls.Add(this.mutuallyCheckBox);
            this.Controls.Add(this.relationLabel);
            this.Controls.Add(this.targetLabel);
            this.Controls.Add(this.sourceLabel);
            this.Controls.Add(this.relationComboBox);
            this.Controls.Add(this.targetComboBox);
            this.Controls.Add(this.sourceComboBox);
            this.Controls.Add(this.groupBoxOppositeDirection);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddRelationForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Add relation";
            this.groupBoxOppositeDirection.ResumeLayout(false);
            this.groupBoxOppositeDirection.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// The checks run in this order: empty fields, unknown source, unknown target, duplicate in
        /// this mod, same value in another mod. The first failure shows a message and keeps the
        /// form open.
        /// </summary>
        private void addButton_Click(object sender, EventArgs e)
        {
            // Text is read instead of SelectedItem because the entity boxes accept typed input
            // with autocomplete, so the text need not match a list item; the HasKey checks below
            // catch that.
            if (!string.IsNullOrEmpty(this.sourceComboBox.Text) && !string.IsNullOrEmpty(this.targetComboBox.Text) && !string.IsNullOrEmpty(this.relationComboBox.Text))
            {
                // These checks run at click time and block the add even if a dropdown has just
                // cleared the red marking.
                if (!m_AlignmentService.HasKey(this.sourceComboBox.Text))
                {
                    MessageBox.Show(this, "Source doesn't exist!", "Fields", MessageBoxButtons.OK);
                    return;
                }
                if (!m_AlignmentService.HasKey(this.targetComboBox.Text))
                {
                    MessageBox.Show(this, "Target doesn't exist!", "Fields", MessageBoxButtons.OK);
                    return;
                }
                // Any existing pair in the active mod blocks the add whatever its value, which
                // matches HasDuplicatedRelation.
                if (m_AlignmentService.CurrentModHasRelation(this.sourceComboBox.Text, this.targetComboBox.Text))
                {
                    MessageBox.Show(this, "Relation should be unique in this mod!", "Relation", MessageBoxButtons.OK);
                    return;
                }
                // The value text is turned into its number first, for example Ally into 100, and
                // that number is compared with relations in other mods.
                if (m_AlignmentService.OtherModHasRelationWithSameValue(this.sourceComboBox.Text, this.targetComboBox.Text, RelationConverter.ConvertRelation(this.relationComboBox.Text)))
                {
                    MessageBox.Show(this, "Relation is already added with the same value in another mod", "Relation", MessageBoxButtons.OK);
                    return;
                }

                // The relation is stamped with whichever mod the service reports as active at
                // click time.
                var modId = m_AlignmentService.GetActiveMod();
                var relation = new RelationData(this.sourceComboBox.Text, this.targetComboBox.Text, RelationConverter.ConvertRelation(this.relationComboBox.Text), modId);
                // When the opposite direction is requested, the main relation is stored only after
                // the opposite direction passes its checks.
                if (!this.mutuallyCheckBox.Checked) m_AlignmentService.AddRelation(relation);

                if (this.mutuallyCheckBox.Checked)
                {
                    // The opposite pair comes from the read-only boxes, which hold the main target
                    // and source swapped.
                    if (m_AlignmentService.CurrentModHasRelation(this.sourceMutualTextBox.Text, this.targetMutualTextBox.Text))
                    {
                        MessageBox.Show(this, "Mutual relation should be unique in this mod!", "Relation", MessageBoxButtons.OK);
                        return;
                    }

                    // Uses the value chosen in the opposite-direction box, which can differ from
                    // the main value.
                    if (m_AlignmentService.OtherModHasRelationWithSameValue(this.sourceMutualTextBox.Text, this.targetMutualTextBox.Text, RelationConverter.ConvertRelation(this.relationMutualComboBox.Text)))
                    {
                        MessageBox.Show(this, "Mutual relation is already added with same value in other mod", "Relation", MessageBoxButtons.OK);
                        return;
                    }

                    var modIdMutual = m_AlignmentService.GetActiveMod();
                    var relationMultual = new RelationData(this.sourceMutualTextBox.Text, this.targetMutualTextBox.Text, RelationConverter.ConvertRelation(this.relationMutualComboBox.Text), modIdMutual);
                    // The main relation is stored first, then the opposite one.
                    m_AlignmentService.AddRelation(relation);
                    m_AlignmentService.AddRelation(relationMultual);
                }

                // The form closes only after every requested relation has been added.
                this.Close();
            }
            else MessageBox.Show(this, "Fields can't be empty!", "Fields", MessageBoxButtons.OK);
        }

        private void mutuallyCheckBox_CheckStateChanged(object sender, EventArgs e)
        {
            // The group is enabled before its fields are filled, so the state always matches the
            // checkbox.
            groupBoxOppositeDirection.Enabled = mutuallyCheckBox.Checked;
            // Checking fills the mirrored fields, and unchecking clears them.
            UpdateOppositeRelation();
        }

        private void sourceComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            // Setting DataSource below raises SelectedValueChanged on the target. Without this
            // unsubscribe, the target handler would rebuild the source list and fire back into
            // this handler.
            this.targetComboBox.SelectedValueChanged -= this.m_TargetSelectedValueChanged;

            // Captured before rebinding, because assigning a new DataSource changes the target's
            // selection and text.
            var selectedTargetText = this.targetComboBox.Text;
            var sourceText = this.sourceComboBox.Text;
            // For example, keys A, B and C with source B give a target list of A and C.
            var newTextArray = m_AlignmentService.GetKeysExcept(sourceText);

            this.targetComboBox.DataSource = newTextArray;
            // If the old target equals the new source, it is no longer in the list. The box then
            // keeps the first item of the new list.
            if (selectedTargetText != sourceText)
            {
                this.targetComboBox.Text = selectedTargetText;
            }

            // Validation runs only after the target text is settled, so the colors reflect the
            // final pair.
            ValidateAndShowErrors();
            // Refreshes the opposite-direction fields from the settled source and target.
            UpdateOppositeRelation();

            // This handler is re-attached only after all programmatic changes are done.
            this.targetComboBox.SelectedValueChanged += this.m_TargetSelectedValueChanged;
        }

        private void targetComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            // This mirrors sourceComboBox_SelectedValueChanged with the roles swapped, and for the
            // same reason.
            this.sourceComboBox.SelectedValueChanged -= this.m_SourceSelectedValueChanged;

            // Captured before rebinding, for the same reason as in the source handler.
            var sourceComboBoxBefore = this.sourceComboBox.Text;
            var targetText = this.targetComboBox.Text;
            var newTextArray = m_AlignmentService.GetKeysExcept(targetText);

            // For example, choosing target C from keys A, B and C leaves A and B in the source
            // list.
            this.sourceComboBox.DataSource = newTextArray;
            // The earlier source is restored unless it is the entity just chosen as target, which
            // the new list excludes.
            if (targetText != sourceComboBoxBefore)
            {
                this.sourceComboBox.Text = sourceComboBoxBefore;
            }

            ValidateAndShowErrors();
            UpdateOppositeRelation();

            this.sourceComboBox.SelectedValueChanged += this.m_SourceSelectedValueChanged;
        }

        /// <summary>
        /// Owner drawing is used so the red or original ForeColor set by validation also colors the
        /// list items.
        /// </summary>
        private void comboBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Index is -1 when there is no item to draw. Items[-1] would throw.
            if (e.Index < 0) return;

            var comboBox = (System.Windows.Forms.ComboBox)sender;
            // The selected item gets a WhiteSmoke background, and the rest use the box's own
            // BackColor.
            if ((e.State & DrawItemState.Selected) != 0)
            {
                // Each brush is disposed by its using block as soon as its single drawing call
                // finishes.
                using (var backgroundBrushSelected = new SolidBrush(Color.WhiteSmoke))
                {
                    e.Graphics.FillRectangle(backgroundBrushSelected, e.Bounds);
                }
            }
            else
            {
                using (var backgroundBrushNotSelected = new SolidBrush(comboBox.BackColor))
                {
                    e.Graphics.FillRectangle(backgroundBrushNotSelected, e.Bounds);
                }
            }

            using (var foregroundBrush = new SolidBrush(comboBox.ForeColor))
            {
                // The text starts at the item's top-left corner, with no padding.
                var textPoint = new PointF(e.Bounds.X, e.Bounds.Y);
                e.Graphics.DrawString(comboBox.Items[e.Index].ToString(), e.Font, foregroundBrush, textPoint);
            }
        }

        /// <summary>
        /// The list opens in the normal color, and validation runs again when it closes.
        /// </summary>
        private void sourceComboBox_DropDown(object sender, EventArgs e)
        {
            this.sourceComboBox.ForeColor = m_OriginalSourceComboBoxColor;
        }

        private void sourceComboBox_DropDownClosed(object sender, EventArgs e)
        {
            ValidateAndShowErrors();
        }

        private void targetComboBox_DropDown(object sender, EventArgs e)
        {
            this.targetComboBox.ForeColor = m_OriginalTargetComboBoxColor;
        }

        private void targetComboBox_DropDownClosed(object sender, EventArgs e)
        {
            ValidateAndShowErrors();
        }

        /// <summary>
        /// The entity boxes go back to their normal color while a value is being chosen, because
        /// the value affects the other-mod duplicate check.
        /// </summary>
        private void relationComboBox_DropDown(object sender, EventArgs e)
        {
            this.sourceComboBox.ForeColor = m_OriginalSourceComboBoxColor;
            this.targetComboBox.ForeColor = m_OriginalTargetComboBoxColor;
        }

        /// <summary>
        /// Validation runs only when both entities are set, so an empty side is not re-flagged
        /// here.
        /// </summary>
        private void relationComboBox_DropDownClosed(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.sourceComboBox.Text) && !string.IsNullOrEmpty(this.targetComboBox.Text))
            {
                ValidateAndShowErrors();
            }
        }

        private void relationComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            // Changing the value can turn a pair into a duplicate, or clear it, through the
            // other-mod check. For example, if another mod already has A to B as Ally, choosing
            // Ally here marks both boxes red, and switching to Hostile clears them.
            if (!string.IsNullOrEmpty(this.sourceComboBox.Text) && !string.IsNullOrEmpty(this.targetComboBox.Text))
            {
                ValidateAndShowErrors();
            }
        }
    }
}
