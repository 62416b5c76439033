/*
 * Lists the relations held by an AlignmentService and filters them by the text in the source,
 * relation and target boxes. Initialize subscribes to the service's ModelOnChanged, and both model
 * changes and filter edits call UpdateView, which queries the service and rebuilds the list. Each
 * row keeps its module id in Tag. Double-clicking a row opens an edit form, and pressing Delete
 * removes the relation after confirmation, with a permission check when the relation belongs to a
 * mod other than the active one. Column clicks re-sort the list through the shared comparer, and
 * disposal unsubscribes from the service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AlnoTix;

namespace EoCPlugin
{
    public class RelationControl : DockContent
    {
        private AlignmentService m_AlignmentService;
        private readonly ListViewItemComparer m_ListViewComparer;

        public RelationControl()
        {
            m_ListViewComparer = new ListViewItemComparer();
            bool isValid = false;

            try
            {
                InitializeComponent();
                TabText = Text;
                // The comparer stays attached to the list for the control's lifetime, and column
                // clicks only change its column and order.
                relationListView.ListViewItemSorter = m_ListViewComparer;
                // Kept in a field so that Initialize and ReleaseResources remove the same handler
                // they added.
                m_ModelChanged = ModelOnChanged;
                List<string> data = new List<string>(RelationConverter.Keys);
                // The empty first entry serves as the "any relation" choice and is what Reset
                // selects with index 0.
                data.Insert(0, string.Empty);
                this.relationFilterBox.DataSource = data;
                this.relationFilterBox.SelectedIndex = 0;

                isValid = true;
            }
            finally
            {
                if (!isValid)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Each assignment can raise a TextChanged handler and rebuild the list, so one reset may
        /// refresh the view more than once.
        /// </summary>
        /// <summary>
        /// Hands the control the model it shows; the view follows every change of the model.
        /// </summary>
        public void Initialize(AlignmentService service)
        {
            // Unsubscribes from the previous service so that calling Initialize again leaves only
            // one service driving this view.
            if (m_AlignmentService != null)
                m_AlignmentService.ModelOnChanged -= m_ModelChanged;
            m_AlignmentService = service;
            m_AlignmentService.ModelOnChanged += m_ModelChanged;
            // Fills the list at once instead of waiting for the first model change.
            UpdateView();
        }

        public void Reset()
        {
            sourceFilterBox.Text = string.Empty;
            // Index 0 is the empty entry inserted in the constructor, so this clears the relation
            // filter.
            relationFilterBox.SelectedIndex = 0;
            targetFilterBox.Text = string.Empty;
        }

        #region event_handler

        private void ModelOnChanged()
        {
            UpdateView();
        }

        #endregion

        #region private_methods

        private void ReleaseResources()
        {
            AlignmentService alignmentService = m_AlignmentService;
            if (alignmentService != null)
            {
                // Removing the handler stops the service from calling into a disposed control.
                alignmentService.ModelOnChanged -= m_ModelChanged;
            }

            if (components != null)
            {
                components.Dispose();
            }
        }

        /// <summary>
        /// Rebuilds the whole list from the service using the three filter texts, so
        /// m_AlignmentService must already be set. BeginUpdate and EndUpdate suppress redrawing
        /// while the rows are replaced.
        /// </summary>
        private void UpdateView()
        {
            relationListView.BeginUpdate();
            relationListView.Items.Clear();

            foreach (var data in m_AlignmentService.GetRelations(sourceFilterBox.Text, targetFilterBox.Text,
                    relationFilterBox.Text))
            {
                ListViewItem item = new ListViewItem(data.FirstEntityName);
                ListViewItem.ListViewSubItem relation = new ListViewItem.ListViewSubItem(item,
                    RelationConverter.ConvertRelation(data.Relation));
                ListViewItem.ListViewSubItem secondEntityName = new ListViewItem.ListViewSubItem(item,
                    data.SecondEntityName);
                ListViewItem.ListViewSubItem moduleName = new ListViewItem.ListViewSubItem(item,
                    m_AlignmentService.GetModuleName(data.ModuleId));

                // The sub-item order must be source, relation, target, mod. The double-click and
                // Delete handlers read SubItems[0], [1] and [2] by position.
                item.SubItems.Add(relation);
                item.SubItems.Add(secondEntityName);
                item.SubItems.Add(moduleName);

                Color color = RelationConverter.GetRelationColor(data.Relation);
                item.BackColor = color;
                // The module id is stored as a Guid, and the handlers cast Tag back to Guid to
                // identify the relation.
                item.Tag = data.ModuleId;
                this.relationListView.Items.Add(item);
            }

            this.relationListView.AutoResizeColumns();
            relationListView.EndUpdate();
        }

        #endregion

        #region ui_methods

        private void addRelationButton_Click(object sender, EventArgs e)
        {
            using (AddRelationForm form = new AddRelationForm(this.m_AlignmentService))
            {
                form.ShowDialog();
            }
        }

        private void relationListView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // The handler acts only when exactly one row is selected. The relation is looked up by
            // source name, target name and module id.
            if (relationListView.SelectedItems.Count == 1)
            {
                var selectedItem = relationListView.SelectedItems[0];
                using (var form = new EditRelationForm(
                    m_AlignmentService.GetRelation(selectedItem.SubItems[0].Text, selectedItem.SubItems[2].Text,
                        (Guid) selectedItem.Tag), m_AlignmentService))
                {
                    form.ShowDialog();
                }
            }
        }

        private void relationListView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                if (this.relationListView.SelectedItems.Count == 1)
                {
                    var selectedItem = this.relationListView.SelectedItems[0];
                    string sourceName = selectedItem.SubItems[0].Text;
                    string targetName = selectedItem.SubItems[2].Text;
                    string message = "You are about to delete relation " + sourceName + ":" + targetName + "\n\n";

                    var selectedItemModuleId = (Guid) this.relationListView.SelectedItems[0].Tag;
                    var activeMod = this.m_AlignmentService.GetActiveMod();

                    // A relation from a mod other than the active one can be deleted only with
                    // developer permissions. With those permissions the confirmation text also
                    // names the relation's mod.
                    if (!selectedItemModuleId.Equals(activeMod))
                    {
                        if (!FileAccess.Instance.HasDeveloperPermissions())
                        {
                            MessageBox.Show(this, "Can not delete data from inherited projects!", "Can not delete");
                            return;
                        }

                        message += "\n\nThe mod of this relation (" +
                                   m_AlignmentService.GetModuleName(selectedItemModuleId) + ") differs from the current mod. \n";
                    }

                    // Any result other than Cancel goes ahead with the deletion.
                    if (MessageBox.Show(this, message,
                        "Deleting relation", MessageBoxButtons.OKCancel) != DialogResult.Cancel)
                    {
                        m_AlignmentService.RemoveRelation(sourceName, targetName,
                            RelationConverter.ConvertRelation(selectedItem.SubItems[1].Text),
                            (Guid) selectedItem.Tag);
                    }
                }
            }
        }

        private void sourceFilterBox_TextChanged(object sender, EventArgs e)
        {
            UpdateView();
        }

        private void relationFilterBox_TextChanged(object sender, EventArgs e)
        {
            UpdateView();
        }

        private void targetFilterBox_TextChanged(object sender, EventArgs e)
        {
            UpdateView();
        }

        /// <summary>
        /// Clicking the column already being sorted flips its order, for example from Ascending to
        /// Descending. Clicking a different column starts that column in Ascending order.
        /// </summary>
        private void relationListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Determine if clicked column is already the column that is being sorted.
            if (e.Column == m_ListViewComparer.SortingColumn)
            {
                m_ListViewComparer.SetSorting(e.Column,
                    m_ListViewComparer.Sorting == SortOrder.Ascending
                        ? SortOrder.Descending
                        : SortOrder.Ascending);
            }
            else
            {
                m_ListViewComparer.SetSorting(e.Column, SortOrder.Ascending);
            }

            var listView = (ListView) sender;
            // Perform the sort with these new sort options.
            listView.Sort();
            listView.SetSortIcon(e.Column, m_ListViewComparer.Sorting);
        }

        #endregion

        #region disposal

        /// <summary>
        /// When disposing, the service subscription and the components are released first. The
        /// finally block runs the base disposal even if that release throws.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                try
                {
                    this.ReleaseResources();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        #endregion

        #region Windows Form Designer generated code

        private TableLayoutPanel relationTableLayoutPanel;
        private System.Windows.Forms.ListView relationListView;
        private ColumnHeader columnHeaderSource;
        private ColumnHeader columnHeaderRelation;
        private ColumnHeader columnHeaderTarget;
        private Panel relationPanel;
        private Button addRelationButton;
        private Label sourceLabel;
        private Label targetLabel;
        private TextBox sourceFilterBox;
        private Label relationLabel;
        private TextBox targetFilterBox;
        private ComboBox relationFilterBox;
        private ColumnHeader columnHeaderMod;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Holds the handler created in the constructor, and it stays null until then.
        /// </summary>
        private AlignmentService.ModelChanged m_ModelChanged;

        private void InitializeComponent()
        {
            this.relationTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.relationPanel = new System.Windows.Forms.Panel();
            this.relationFilterBox = new System.Windows.Forms.ComboBox();
            this.sourceLabel = new System.Windows.Forms.Label();
            this.targetLabel = new System.Windows.Forms.Label();
            this.sourceFilterBox = new System.Windows.Forms.TextBox();
            this.relationLabel = new System.Windows.Forms.Label();
            this.targetFilterBox = new System.Windows.Forms.TextBox();
            this.addRelationButton = new System.Windows.Forms.Button();
            this.relationListView = new System.Windows.Forms.ListView();
            this.columnHeaderSource = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderRelation = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderTarget = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderMod = new System.Windows.Forms.ColumnHeader();
            this.relationTableLayoutPanel.SuspendLayout();
            this.relationPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // relationTableLayoutPanel
            // 
            this.relationTableLayoutPanel.ColumnCount = 1;
            this.relationTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.relationTableLayoutPanel.Controls.Add(this.relationPanel, 0, 0);
            this.relationTableLayoutPanel.Controls.Add(this.relationListView, 0, 1);
            this.relationTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.relationTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.relationTableLayoutPanel.Name = "relationTableLayoutPanel";
            this.relationTableLayoutPanel.RowCount = 2;
            this.relationTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.relationTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.relationTableLayoutPanel.Size = new System.Drawing.Size(642, 435);
            this.relationTableLayoutPanel.TabIndex = 2;
            // 
            // relationPanel
            // 
            this.relationPanel.BackColor = System.Drawing.SystemColors.WindowFrame;
            this.relationPanel.Controls.Add(this.relationFilterBox);
            this.relationPanel.Controls.Add(this.sourceLabel);
            this.relationPanel.Controls.Add(this.targetLabel);
            this.relationPanel.Controls.Add(this.sourceFilterBox);
            this.relationPanel.Controls.Add(this.relationLabel);
            this.relationPanel.Controls.Add(this.targetFilterBox);
            this.relationPanel.Controls.Add(this.addRelationButton);
            this.relationPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.relationPanel.Location = new System.Drawing.Point(3, 3);
            this.relationPanel.Name = "relationPanel";
            this.relationPanel.Size = new System.Drawing.Size(636, 54);
            this.relationPanel.TabIndex = 1;
            // 
            // relationFilterBox
            // 
            this.relationFilterBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.relationFilterBox.FormattingEnabled = true;
            this.relationFilterBox.Location = new System.Drawing.Point(208, 24);
            this.relationFilterBox.Name = "relationFilterBox";
            this.relationFilterBox.Size = new System.Drawing.Size(89, 21);
            this.relationFilterBox.TabIndex = 4;
            this.relationFilterBox.TextChanged += new System.EventHandler(this.relationFilterBox_TextChanged);
            // 
            // sourceLabel
            // 
            this.sourceLabel.AutoSize = true;
            this.sourceLabel.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.sourceLabel.Location = new System.Drawing.Point(16, 4);
            this.sourceLabel.Name = "sourceLabel";
            this.sourceLabel.Size = new System.Drawing.Size(41, 13);
            this.sourceLabel.TabIndex = 0;
            this.sourceLabel.Text = "Source";
            // 
            // targetLabel
            // 
            this.targetLabel.AutoSize = true;
            this.targetLabel.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.targetLabel.Location = new System.Drawing.Point(205, 4);
            this.targetLabel.Name = "targetLabel";
            this.targetLabel.Size = new System.Drawing.Size(46, 13);
            this.targetLabel.TabIndex = 5;
            this.targetLabel.Text = "Relation";
            // 
            // sourceFilterBox
            // 
            this.sourceFilterBox.Location = new System.Drawing.Point(16, 24);
            this.sourceFilterBox.Name = "sourceFilterBox";
            this.sourceFilterBox.Size = new System.Drawing.Size(180, 19);
            this.sourceFilterBox.TabIndex = 3;
            this.sourceFilterBox.TextChanged += new System.EventHandler(this.sourceFilterBox_TextChanged);
            // 
            // relationLabel
            // 
            this.relationLabel.AutoSize = true;
            this.relationLabel.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.relationLabel.Location = new System.Drawing.Point(303, 4);
            this.relationLabel.Name = "relationLabel";
            this.relationLabel.Size = new System.Drawing.Size(38, 13);
            this.relationLabel.TabIndex = 7;
            this.relationLabel.Text = "Target";
            // 
            // targetFilterBox
            // 
            this.targetFilterBox.Location = new System.Drawing.Point(303, 24);
            this.targetFilterBox.Name = "targetFilterBox";
            this.targetFilterBox.Size = new System.Drawing.Size(180, 19);
            this.targetFilterBox.TabIndex = 6;
            this.targetFilterBox.TextChanged += new System.EventHandler(this.targetFilterBox_TextChanged);
            // 
            // addRelationButton
            // 
            this.addRelationButton.Location = new System.Drawing.Point(507, 22);
            this.addRelationButton.Name = "addRelationButton";
            this.addRelationButton.Size = new System.Drawing.Size(62, 24);
            this.addRelationButton.TabIndex = 1;
            this.addRelationButton.Text = "Add";
            this.addRelationButton.UseVisualStyleBackColor = true;
            this.addRelationButton.Click += new System.EventHandler(this.addRelationButton_Click);
            // 
            // relationListView
            // 
            this.relationListView.BackColor = System.Drawing.SystemColors.WindowFrame;
            this.relationListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderSource,
            this.columnHeaderRelation,
            this.columnHeaderTarget,
            this.columnHeaderMod});
            this.relationListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.relationListView.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.relationListView.FullRowSelect = true;
            this.relationListView.Location = new System.Drawing.Point(3, 63);
            this.relationListView.Name = "relationListView";
            this.relationListView.TabIndex = 0;
            this.relationListView.UseCompatibleStateImageBehavior = false;
            this.relationListView.View = System.Windows.Forms.View.Details;
            this.relationListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.relationListView_ColumnClick);
            this.relationListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.relationListView_KeyDown);
            this.relationListView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.relationListView_MouseDoubleClick);
            // 
            // columnHeaderSource
            // 
            this.columnHeaderSource.Text = "Source";
            this.columnHeaderSource.Width = 117;
            // 
            // columnHeaderRelation
            // 
            this.columnHeaderRelation.Text = "Relation";
            this.columnHeaderRelation.Width = 67;
            // 
            // columnHeaderTarget
            // 
            this.columnHeaderTarget.Text = "Target";
            this.columnHeaderTarget.Width = 103;
            // 
            // columnHeaderMod
            // 
            this.columnHeaderMod.Text = "Mod";
            this.columnHeaderMod.Width = 100;
            // 
            // RelationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(642, 435);
            this.Controls.Add(this.relationTableLayoutPanel);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            this.Name = "RelationControl";
            this.ShowIcon = false;
            this.Text = "Relations";
            this.relationTableLayoutPanel.ResumeLayout(false);
            this.relationPanel.ResumeLayout(false);
            this.relationPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
