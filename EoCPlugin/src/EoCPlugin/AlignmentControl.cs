/*
 * Shows the alignments held by an AlignmentService in a dockable two-column list, filtered by the
 * text in a box above it. Initialize subscribes to the service's change event, and both that event
 * and each edit of the filter text rebuild the whole list through UpdateView. The Add button, a
 * double-click and the Delete key hand their work to dialogs or to the service. Column-header
 * clicks set the direction on the comparer that the list uses as its sorter and then re-sort.
 * Dispose unsubscribes from the service before the control goes away.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AlnoTix;

namespace EoCPlugin
{
    /// <summary>
    /// Docked panel listing alignments. Each row holds the name, then the module name, and its Tag
    /// holds the owning module's Guid.
    /// </summary>
    public class AlignmentControl : DockContent
    {
        public AlignmentControl()
        {
            m_AlignmentService = null;
            m_ListViewComparer = new ListViewItemComparer();
            try
            {
                InitializeComponent();
                // TabText copies the Text that InitializeComponent sets, so this line must come
                // after that call.
                this.TabText = Text;
                alignmentsListView.ListViewItemSorter = m_ListViewComparer;
                // The handler is kept in a field so that Initialize and Dispose add and remove the
                // same delegate instance.
                m_ModelChanged = ModelOnChanged;
            }
            catch
            {
                // If building the controls fails, the base is disposed before rethrowing so partly
                // created components are released.
                base.Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// Hands the control the model it shows; the view follows every change of the model.
        /// </summary>
        public void Initialize(AlignmentService service)
        {
            // Initialize may be called again with another service. The old subscription is removed
            // first, so only the newest service drives the view.
            if (m_AlignmentService != null)
                m_AlignmentService.ModelOnChanged -= m_ModelChanged;
            m_AlignmentService = service;
            m_AlignmentService.ModelOnChanged += m_ModelChanged;
            // The list is filled at once because the service raises no event just for subscribing.
            UpdateView();
        }

        /// <summary>
        /// Clearing a non-empty filter raises TextChanged, which rebuilds the list without a
        /// filter.
        /// </summary>
        public void Reset()
        {
            alignmentFilterBox.Text = string.Empty;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // The field is copied into a local so the null check and the unsubscribe use
                    // the same reference.
                    AlignmentService alignmentService = m_AlignmentService;
                    if(null != alignmentService)
                    {
                        // Unsubscribing stops the service from calling UpdateView on a disposed
                        // control.
                        alignmentService.ModelOnChanged -= m_ModelChanged;
                    }
                    if (components != null) components.Dispose();
                }
                finally
                {
                    // The finally block makes sure base disposal runs even if unsubscribing or
                    // disposing components throws.
                    base.Dispose(disposing);
                }
            }
            else
            {
                // On the finalizer path only the base is released, and the service and components
                // are not touched.
                base.Dispose(disposing);
            }
        }

        private void ModelOnChanged()
        {
            UpdateView();
        }

        private void UpdateView()
        {
            // The list is fully rebuilt on each change. BeginUpdate and EndUpdate suppress a
            // redraw for every added row.
            alignmentsListView.BeginUpdate();
            alignmentsListView.Items.Clear();
            // The filter text is passed as typed. An empty box, for example after Reset, is passed
            // as an empty string, and the service decides which alignments match.
            foreach (AlignmentData it in m_AlignmentService.GetAlignments(alignmentFilterBox.Text))
            {
                ListViewItem item = new ListViewItem(it.AlignmentName);
                // The second column shows the module name, looked up from the row's module id on
                // every rebuild.
                ListViewItem.ListViewSubItem subItem = new ListViewItem.ListViewSubItem(item, m_AlignmentService.GetModuleName(it.ModuleId));
                item.SubItems.Add(subItem);
                // The Tag must always be a Guid, because double-click and Delete cast it back to
                // Guid.
                item.Tag = it.ModuleId;
                alignmentsListView.Items.Add(item);
            }
            // Columns are resized after all rows are added so the widths fit the new content.
            ListViewExtensions.AutoResizeColumns(alignmentsListView);
            alignmentsListView.EndUpdate();
        }

        void InitializeComponent()
        {
            this.alignmentTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.alignmentsListView = new System.Windows.Forms.ListView();
            this.columnHeaderAlignment = new System.Windows.Forms.ColumnHeader();
            this.alignmentPanel = new System.Windows.Forms.Panel();
            this.filterLabel = new System.Windows.Forms.Label();
            this.alignmentFilterBox = new System.Windows.Forms.TextBox();
            this.alignmentButtonAdd = new System.Windows.Forms.Button();
            this.columnHeaderMod = new System.Windows.Forms.ColumnHeader();
            this.alignmentTableLayoutPanel.SuspendLayout();
            this.alignmentPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // alignmentTableLayoutPanel
            // 
            this.alignmentTableLayoutPanel.ColumnCount = 1;
            this.alignmentTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.alignmentTableLayoutPanel.Controls.Add(this.alignmentsListView, 0, 1);
            this.alignmentTableLayoutPanel.Controls.Add(this.alignmentPanel, 0, 0);
            this.alignmentTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.alignmentTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.alignmentTableLayoutPanel.Name = "alignmentTableLayoutPanel";
            this.alignmentTableLayoutPanel.RowCount = 2;
            this.alignmentTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.alignmentTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.alignmentTableLayoutPanel.Size = new System.Drawing.Size(395, 435);
            this.alignmentTableLayoutPanel.TabIndex = 1;
            // 
            // alignmentsListView
            // 
            this.alignmentsListView.BackColor = System.Drawing.SystemColors.WindowFrame;
            this.alignmentsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderAlignment,
            this.columnHeaderMod});
            this.alignmentsListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.alignmentsListView.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.alignmentsListView.FullRowSelect = true;
            this.alignmentsListView.Location = new System.Drawing.Point(3, 63);
            this.alignmentsListView.MultiSelect = false;
            this.alignmentsListView.Name = "alignmentsListView";
            this.alignmentsListView.TabIndex = 0;
            this.alignmentsListView.UseCompatibleStateImageBehavior = false;
            this.alignmentsListView.View = System.Windows.Forms.View.Details;
            this.alignmentsListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(alignmentsListView_ColumnClick);
            this.alignmentsListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.alignmentsListView_KeyDown);
            this.alignmentsListView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.alignmentsListView_MouseDoubleClick);
            // 
            // columnHeaderAlignment
            // 
            this.columnHeaderAlignment.Text = "Alignment";
            this.columnHeaderAlignment.Width = 279;
            // 
            // alignmentPanel
            // 
            this.alignmentPanel.BackColor = System.Drawing.SystemColors.WindowFrame;
            this.alignmentPanel.Controls.Add(this.filterLabel);
            this.alignmentPanel.Controls.Add(this.alignmentFilterBox);
            this.alignmentPanel.Controls.Add(this.alignmentButtonAdd);
            this.alignmentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.alignmentPanel.Location = new System.Drawing.Point(3, 3);
            this.alignmentPanel.Name = "alignmentPanel";
            this.alignmentPanel.Size = new System.Drawing.Size(389, 54);
            this.alignmentPanel.TabIndex = 1;
            // 
            // filterLabel
            // 
            this.filterLabel.AutoSize = true;
            this.filterLabel.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.filterLabel.Location = new System.Drawing.Point(16, 4);
            this.filterLabel.Name = "filterLabel";
            this.filterLabel.Size = new System.Drawing.Size(53, 13);
            this.filterLabel.TabIndex = 0;
            this.filterLabel.Text = "Alignment";
            // 
            // alignmentFilterBox
            // 
            this.alignmentFilterBox.Location = new System.Drawing.Point(16, 24);
            this.alignmentFilterBox.Name = "alignmentFilterBox";
            this.alignmentFilterBox.Size = new System.Drawing.Size(180, 19);
            this.alignmentFilterBox.TabIndex = 1;
            this.alignmentFilterBox.TextChanged += new System.EventHandler(alignmentFilterBox_TextChanged);
            // 
            // alignmentButtonAdd
            // 
            this.alignmentButtonAdd.Location = new System.Drawing.Point(220, 23);
            this.alignmentButtonAdd.Name = "alignmentButtonAdd";
            this.alignmentButtonAdd.Size = new System.Drawing.Size(62, 24);
            this.alignmentButtonAdd.TabIndex = 0;
            this.alignmentButtonAdd.Text = "Add";
            this.alignmentButtonAdd.UseVisualStyleBackColor = true;
            this.alignmentButtonAdd.Click += new System.EventHandler(alignmentButtonAdd_Click);
            // 
            // columnHeaderMod
            // 
            this.columnHeaderMod.Text = "Mod";
            this.columnHeaderMod.Width = 100;
            // 
            // AlignmentControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(395, 435);
            this.Controls.Add(this.alignmentTableLayoutPanel);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "AlignmentControl";
            this.ShowIcon = false;
            this.Text = "Alignments";
            this.alignmentTableLayoutPanel.ResumeLayout(false);
            this.alignmentPanel.ResumeLayout(false);
            this.alignmentPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        private void alignmentButtonAdd_Click(object sender, EventArgs e)
        {
            // The dialog is modal and receives the same service. The using block disposes it once
            // it closes.
            using (AddAlignmentForm dlg = new AddAlignmentForm(m_AlignmentService))
            {
                dlg.ShowDialog();
            }
        }

        private void alignmentsListView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (alignmentsListView.SelectedItems.Count == 1)
            {
                // Only runs with exactly one row selected. The data is rebuilt from the row's name
                // text and its module Tag.
                using (EditAlignmentForm dlg = new EditAlignmentForm(new AlignmentData(alignmentsListView.SelectedItems[0].SubItems[0].Text, (Guid)alignmentsListView.SelectedItems[0].Tag), m_AlignmentService))
                {
                    dlg.ShowDialog();
                }
            }
        }

        private void alignmentsListView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                if (alignmentsListView.SelectedItems.Count == 1)
                {
                    // SubItems[0] is the first column, the alignment name.
                    String alignmentName = alignmentsListView.SelectedItems[0].SubItems[0].Text;
                    String text = "You are about to delete alignment " + alignmentName + "\n" +
                                  "All dependent enities and relations will be deleted as well";
                    // The active module's id is compared with the row's module id to decide
                    // whether the extra permission check applies.
                    Guid activeMod = m_AlignmentService.GetActiveMod();
                    Guid alignmentMod = (Guid)alignmentsListView.SelectedItems[0].Tag;
                    // Deleting an entry from a module other than the active one needs developer
                    // permissions. Without them, the delete is refused before any confirmation is
                    // shown.
                    if (!activeMod.Equals(alignmentMod))
                    {
                        if (!FileAccess.Instance.HasDeveloperPermissions())
                        {
                            System.Windows.Forms.MessageBox.Show(this, "Can not delete data from inherited projects!", "Can not delete");
                            return;
                        }
                        // When the permission check passes, the confirmation text gains a warning
                        // naming the other module.
                        text += "\n\nThe mod of this alignment (" + m_AlignmentService.GetModuleName(alignmentMod) + ") differs from the current mod. \n";
                    }

                    // Any result other than Cancel counts as confirmation.
                    if (System.Windows.Forms.MessageBox.Show(this, text, "Alignment deleting", System.Windows.Forms.MessageBoxButtons.OKCancel) != System.Windows.Forms.DialogResult.Cancel)
                    {
                        // Removal is keyed by both name and module id, so alignments with the same
                        // name in different modules stay distinct.
                        m_AlignmentService.RemoveAlignment(alignmentName, (Guid)alignmentsListView.SelectedItems[0].Tag);
                    }
                }
            }
        }

        private void alignmentFilterBox_TextChanged(object sender, EventArgs e)
        {
            UpdateView();
        }

        private void alignmentsListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // For example, clicking column 1 three times gives ascending, descending, ascending.
            // Clicking column 0 after that starts again at ascending.
            int clickedColumn = e.Column;
            // A newly clicked column always starts ascending. Clicking the same column again
            // toggles between ascending and descending.
            if (clickedColumn != m_ListViewComparer.SortingColumn)
            {
                m_ListViewComparer.SetSorting(clickedColumn, SortOrder.Ascending);
            }
            else if (m_ListViewComparer.Sorting == SortOrder.Ascending)
            {
                m_ListViewComparer.SetSorting(clickedColumn, SortOrder.Descending);
            }
            else
            {
                m_ListViewComparer.SetSorting(clickedColumn, SortOrder.Ascending);
            }
            ListView actualListView = (ListView)sender;
            // Sort uses the comparer assigned in the constructor, so the SetSorting call above
            // must come first.
            actualListView.Sort();
            // The header icon reflects the direction just applied by SetSorting.
            ListViewExtensions.SetSortIcon(actualListView, clickedColumn, m_ListViewComparer.Sorting);
        }
        
        /// <summary>
        /// Stays null until Initialize is called. UpdateView and the event handlers use it without
        /// a null check.
        /// </summary>
        AlignmentService m_AlignmentService;
        /// <summary>
        /// One comparer instance is shared by the list's sorter and the column-click handler, so
        /// changing its column and order here changes how Sort orders the rows.
        /// </summary>
        readonly ListViewItemComparer m_ListViewComparer;
        EoCPlugin.AlignmentService.ModelChanged m_ModelChanged;
        private System.Windows.Forms.TableLayoutPanel alignmentTableLayoutPanel;
        private System.Windows.Forms.ListView alignmentsListView;
        private System.Windows.Forms.ColumnHeader columnHeaderAlignment;
        private System.Windows.Forms.Panel alignmentPanel;
        private System.Windows.Forms.TextBox alignmentFilterBox;
        private System.Windows.Forms.Button alignmentButtonAdd;
        private System.Windows.Forms.Label filterLabel;
        private System.Windows.Forms.ColumnHeader columnHeaderMod;
        /// <summary>
        /// Stays null unless something assigns it, which is why Dispose checks it before disposing.
        /// </summary>
        private System.ComponentModel.Container components = null;
    }
}
