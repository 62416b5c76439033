/*
 * Lists the alignment service's entities in a dockable list view, and rebuilds the list from the
 * service whenever the model changes or a filter box changes. The list shows nothing until
 * Initialize is called. Initialize moves the model-changed handler from any earlier service to the
 * new one, and Dispose detaches it again. Each row holds the entity name, alignment name and
 * module name as text, with the module id kept in the item's Tag, and GetSelectedEntity rebuilds
 * an EntityData from these. Add, edit and delete all go through the service.
 */
using System;
using System.Windows.Forms;
using AlnoTix;

namespace EoCPlugin
{
    /// <summary>
    /// The alignment editor's entity list: each entity with its alignment and mod, filtered by
    /// alignment and entity name. Add opens AddEntityForm, double-click EditEntityForm, Delete
    /// removes the entity with its relations.
    /// </summary>
    public class EntityControl : DockContent
    {
        public EntityControl()
        {
            m_ListViewComparer = new ListViewItemComparer();
            InitializeComponent();
            this.TabText = Text;
            entitiesListView.ListViewItemSorter = m_ListViewComparer;
            // The handler is stored once so that Initialize and Dispose remove exactly the
            // delegate they added.
            m_ModelChanged = ModelOnChanged;
        }

        public void Initialize(AlignmentService service)
        {
            // When Initialize is called again with another service, the old subscription is
            // dropped first, so the list follows only the latest service and the old one keeps no
            // reference to this control.
            if (m_AlignmentService != null)
                m_AlignmentService.ModelOnChanged -= m_ModelChanged;
            m_AlignmentService = service;
            m_AlignmentService.ModelOnChanged += m_ModelChanged;
            UpdateView();
        }

        public void Reset()
        {
            // A box that held text fires TextChanged when it is cleared, and each firing rebuilds
            // the list, so the view ends up unfiltered.
            alignmentFilterBox.Text = string.Empty;
            entityFilterBox.Text = string.Empty;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_AlignmentService != null)
                m_AlignmentService.ModelOnChanged -= m_ModelChanged;
            base.Dispose(disposing);
        }

        private void ModelOnChanged()
        {
            UpdateView();
        }

        private void UpdateView()
        {
            // Before Initialize there is no service, so edits to the filter boxes do nothing.
            if (m_AlignmentService == null)
                return;
            // The list is rebuilt in full on each call, so any selection is lost; BeginUpdate and
            // EndUpdate keep it from redrawing once per added row.
            entitiesListView.BeginUpdate();
            entitiesListView.Items.Clear();
            foreach (EntityData it in m_AlignmentService.GetEntities(alignmentFilterBox.Text, entityFilterBox.Text))
            {
                // Column order Entity, Alignment, Mod: edit and delete read indices 0 and 1 back.
                ListViewItem item = new ListViewItem(it.EntityName);
                item.SubItems.Add(it.AlignmentName);
                item.SubItems.Add(m_AlignmentService.GetModuleName(it.ModuleId));
                // The module id is not shown as text, so it is kept in Tag, and GetSelectedEntity
                // casts it back to Guid.
                item.Tag = it.ModuleId;
                entitiesListView.Items.Add(item);
            }
            ListViewExtensions.AutoResizeColumns(entitiesListView);
            entitiesListView.EndUpdate();
        }

        private EntityData GetSelectedEntity()
        {
            // Callers check first that exactly one row is selected; with none selected, index 0
            // would throw.
            ListViewItem item = entitiesListView.SelectedItems[0];
            // Column 1 holds the alignment name and column 0 the entity name, as UpdateView wrote
            // them.
            return new EntityData(item.SubItems[1].Text, item.SubItems[0].Text, (Guid)item.Tag);
        }

        private void entityButtonAdd_Click(object sender, EventArgs e)
        {
            using (AddEntityForm dlg = new AddEntityForm(m_AlignmentService))
            {
                // No refresh is done here; the view is rebuilt only by the model-changed handler
                // or by edits to the filters.
                dlg.ShowDialog();
            }
        }

        private void entitiesListView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (entitiesListView.SelectedItems.Count == 1)
            {
                using (EditEntityForm dlg = new EditEntityForm(GetSelectedEntity(), m_AlignmentService))
                {
                    dlg.ShowDialog();
                }
            }
        }

        private void entitiesListView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete && entitiesListView.SelectedItems.Count == 1)
            {
                EntityData entity = GetSelectedEntity();
                string text = "You are about to delete entity " + entity.EntityName + "\nAll dependent relations will be deleted as well";
                // Deleting an entity of a module other than the active mod needs developer
                // permissions, and the confirmation text then names that module.
                if (entity.ModuleId != m_AlignmentService.GetActiveMod())
                {
                    // Same rule as for alignments: inherited data needs developer permissions.
                    if (!FileAccess.Instance.HasDeveloperPermissions())
                    {
                        MessageBox.Show(this, "Can not delete data from inherited projects!", "Can not delete");
                        return;
                    }
                    text += "\n\nThe mod of this entity (" + m_AlignmentService.GetModuleName(entity.ModuleId) + ") differs from the current mod. \n";
                }
                // Only OK goes ahead: with OKCancel buttons, closing the box also returns Cancel.
                if (MessageBox.Show(this, text, "Entity deleting", MessageBoxButtons.OKCancel) != DialogResult.Cancel)
                {
                    m_AlignmentService.RemoveEntity(entity.AlignmentName, entity.EntityName, entity.ModuleId);
                }
            }
        }

        private void filterBox_TextChanged(object sender, EventArgs e)
        {
            UpdateView();
        }

        private void entitiesListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // A click on a new column, or on the current column when it is not ascending, sorts
            // ascending; a click on the current ascending column sorts descending. Example:
            // clicking Mod three times gives ascending, then descending, then ascending again.
            if (e.Column != m_ListViewComparer.SortingColumn || m_ListViewComparer.Sorting != SortOrder.Ascending)
                m_ListViewComparer.SetSorting(e.Column, SortOrder.Ascending);
            else
                m_ListViewComparer.SetSorting(e.Column, SortOrder.Descending);
            entitiesListView.Sort();
            ListViewExtensions.SetSortIcon(entitiesListView, e.Column, m_ListViewComparer.Sorting);
        }

        private void InitializeComponent()
        {
            this.entityTableLayoutPanel = new TableLayoutPanel();
            this.entitiesListView = new ListView();
            this.columnHeaderEntity = new ColumnHeader();
            this.columnHeaderAlignment = new ColumnHeader();
            this.columnHeaderMod = new ColumnHeader();
            this.entityPanel = new Panel();
            this.alignmentFilterLabel = new Label();
            this.alignmentFilterBox = new TextBox();
            this.entityFilterLabel = new Label();
            this.entityFilterBox = new TextBox();
            this.entityButtonAdd = new Button();
            this.entityTableLayoutPanel.SuspendLayout();
            this.entityPanel.SuspendLayout();
            this.SuspendLayout();
            this.entityTableLayoutPanel.ColumnCount = 1;
            this.entityTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.entityTableLayoutPanel.Controls.Add(this.entitiesListView, 0, 1);
            this.entityTableLayoutPanel.Controls.Add(this.entityPanel, 0, 0);
            this.entityTableLayoutPanel.Dock = DockStyle.Fill;
            this.entityTableLayoutPanel.RowCount = 2;
            this.entityTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 60F));
            this.entityTableLayoutPanel.RowStyles.Add(new RowStyle());
            this.entitiesListView.BackColor = System.Drawing.SystemColors.WindowFrame;
            this.entitiesListView.Columns.AddRange(new ColumnHeader[] { this.columnHeaderEntity, this.columnHeaderAlignment, this.columnHeaderMod });
            this.entitiesListView.Dock = DockStyle.Fill;
            this.entitiesListView.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.entitiesListView.FullRowSelect = true;
            this.entitiesListView.MultiSelect = false;
            this.entitiesListView.Name = "entitiesListView";
            this.entitiesListView.View = View.Details;
            this.entitiesListView.ColumnClick += new ColumnClickEventHandler(this.entitiesListView_ColumnClick);
            this.entitiesListView.KeyDown += new KeyEventHandler(this.entitiesListView_KeyDown);
            this.entitiesListView.MouseDoubleClick += new MouseEventHandler(this.entitiesListView_MouseDoubleClick);
            this.columnHeaderEntity.Text = "Entity";
            this.columnHeaderEntity.Width = 150;
            this.columnHeaderAlignment.Text = "Alignment";
            this.columnHeaderAlignment.Width = 130;
            this.columnHeaderMod.Text = "Mod";
            this.columnHeaderMod.Width = 100;
            this.entityPanel.BackColor = System.Drawing.SystemColors.WindowFrame;
            this.entityPanel.Controls.Add(this.alignmentFilterLabel);
            this.entityPanel.Controls.Add(this.alignmentFilterBox);
            this.entityPanel.Controls.Add(this.entityFilterLabel);
            this.entityPanel.Controls.Add(this.entityFilterBox);
            this.entityPanel.Controls.Add(this.entityButtonAdd);
            this.entityPanel.Dock = DockStyle.Fill;
            this.alignmentFilterLabel.AutoSize = true;
            this.alignmentFilterLabel.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.alignmentFilterLabel.Location = new System.Drawing.Point(16, 4);
            this.alignmentFilterLabel.Text = "Alignment";
            this.alignmentFilterBox.Location = new System.Drawing.Point(16, 24);
            this.alignmentFilterBox.Size = new System.Drawing.Size(120, 19);
            this.alignmentFilterBox.TextChanged += new EventHandler(this.filterBox_TextChanged);
            this.entityFilterLabel.AutoSize = true;
            this.entityFilterLabel.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.entityFilterLabel.Location = new System.Drawing.Point(146, 4);
            this.entityFilterLabel.Text = "Entity";
            this.entityFilterBox.Location = new System.Drawing.Point(146, 24);
            this.entityFilterBox.Size = new System.Drawing.Size(120, 19);
            this.entityFilterBox.TextChanged += new EventHandler(this.filterBox_TextChanged);
            this.entityButtonAdd.Location = new System.Drawing.Point(280, 23);
            this.entityButtonAdd.Size = new System.Drawing.Size(62, 24);
            this.entityButtonAdd.Text = "Add";
            this.entityButtonAdd.UseVisualStyleBackColor = true;
            this.entityButtonAdd.Click += new EventHandler(this.entityButtonAdd_Click);
            this.ClientSize = new System.Drawing.Size(395, 435);
            this.Controls.Add(this.entityTableLayoutPanel);
            this.Name = "EntityControl";
            this.ShowIcon = false;
            this.Text = "Entities";
            this.entityTableLayoutPanel.ResumeLayout(false);
            this.entityPanel.ResumeLayout(false);
            this.entityPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Null until Initialize is called.
        /// </summary>
        AlignmentService m_AlignmentService;
        readonly ListViewItemComparer m_ListViewComparer;
        AlignmentService.ModelChanged m_ModelChanged;
        private TableLayoutPanel entityTableLayoutPanel;
        private ListView entitiesListView;
        private ColumnHeader columnHeaderEntity;
        private ColumnHeader columnHeaderAlignment;
        private ColumnHeader columnHeaderMod;
        private Panel entityPanel;
        private Label alignmentFilterLabel;
        private TextBox alignmentFilterBox;
        private Label entityFilterLabel;
        private TextBox entityFilterBox;
        private Button entityButtonAdd;
    }
}
