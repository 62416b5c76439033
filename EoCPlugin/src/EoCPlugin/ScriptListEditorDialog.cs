/*
 * A WinForms dialog for choosing which scripts are assigned and for editing the parameters of each
 * assigned script. SetData fills the assigned list and m_Data from the given scripts and puts
 * every other resource ID in the available list. Add and remove actions then move ListViewItems
 * between the two lists and keep m_Data in step, and GetData returns m_Data afterward. Each row
 * keeps its display text in the first column and its resource ID in subitem 1, which is the key
 * used to match rows to m_Data entries. A text filter hides non-matching available rows by parking
 * them in m_FilterList, and selecting exactly one assigned row shows its parameters in the
 * property grid.
 */
namespace EoCPlugin
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using VisualHint.SmartPropertyGrid;
    using PropertyGrid = VisualHint.SmartPropertyGrid.PropertyGrid;
    using PropertyChangedEventArgs = VisualHint.SmartPropertyGrid.PropertyChangedEventArgs;

    public class ScriptListEditorDialog : Form
    {
        /// <summary>
        /// Working result list, created by SetData; AddScript, RemoveScript and the selection
        /// handler all assume SetData has already run.
        /// </summary>
        protected MScriptList m_Data;
        private Button btnAdd;
        private Button btnRemove;
        private Button btnOK;
        private Button btnCancel;
        private ListView lstAvailable;
        private ListView lstAssigned;
        private ColumnHeader colAvailable;
        private ColumnHeader colAssigned;
        private TextBox txtFilter;
        private Label lblFilter;
        private Button btnClearFilter;
        private PropertyGrid propParameters;

        private Container components = null;

        /// <summary>
        /// Available rows hidden by the current filter; they are out of lstAvailable until the
        /// filter text changes to match them or is cleared.
        /// </summary>
        private List<ListViewItem> m_FilterList;

        public ScriptListEditorDialog()
        {
            // If building the controls fails, the partly built form is disposed before the
            // exception is rethrown.
            try
            {
                InitializeComponent();
                m_FilterList = new List<ListViewItem>();
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// Bolds a value that has no DefaultValueAttribute or differs from it, and resets the font
        /// to the dialog's font when it equals the declared default.
        /// </summary>
        public void CheckDefaultValue(PropertyEnumerator propEnum)
        {
            if (propEnum.Property.Value != null)
            {
                var attrib = (DefaultValueAttribute)propEnum.Property.Value.GetAttribute(typeof(DefaultValueAttribute));
                if ((attrib != null) && attrib.Value.Equals(propEnum.Property.Value.GetValue()))
                {
                    propEnum.Property.Value.Font = Font;
                }
                else
                {
                    propEnum.Property.Value.Font = new Font(propEnum.Property.Value.Font, FontStyle.Bold);
                }
            }
        }

        /// <summary>
        /// For example, available {A, B, C} with assigned {B} leaves B in the assigned list and A
        /// and C in the available list. Each assigned entry is rebuilt with MScript.Create, and the
        /// original's parameters are overridden onto it.
        /// </summary>
        public void SetData(MStringList available, MScriptList assigned, ScriptListEditor editor)
        {
            MScript other;
            m_Data = new MScriptList();
            foreach (MScript script in assigned)
            {
                other = MScript.Create(script.ResourceID);
                other.Parameters.OverrideParams(script.Parameters);
                m_Data.Add(other);
                // The editor supplies the visible text; the raw resource ID goes in subitem 1 for
                // later lookups.
                ListViewItem item = lstAssigned.Items.Add(editor.GetDisplayText(script.ResourceID));
                item.SubItems.Add(script.ResourceID);
            }
            foreach (string str in available)
            {
                bool isAssigned = false;
                foreach (MScript script in assigned)
                {
                    if (str == script.ResourceID)
                    {
                        isAssigned = true;
                        break;
                    }
                }
                if (!isAssigned)
                {
                    ListViewItem item = lstAvailable.Items.Add(editor.GetDisplayText(str));
                    item.SubItems.Add(str);
                }
            }
            lstAvailable.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
            lstAssigned.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
        }

        public MScriptList GetData()
        {
            return m_Data;
        }

        /// <summary>
        /// Builds a new MScript from the resource ID alone, so parameters edited before an earlier
        /// removal of the same script are not carried over.
        /// </summary>
        protected void AddScript(ListViewItem item)
        {
            lstAssigned.Items.Add(item);
            MScript queueEntry = MScript.Create(item.SubItems[1].Text);
            m_Data.Add(queueEntry);
        }

        /// <summary>
        /// Drops the first m_Data entry with the row's resource ID. The loop stops right after
        /// Remove so the enumeration does not continue over a modified collection.
        /// </summary>
        protected void RemoveScript(ListViewItem item)
        {
            lstAssigned.Items.Remove(item);
            MScript other;
            foreach (MScript current in m_Data)
            {
                if (current.ResourceID == item.SubItems[1].Text)
                {
                    other = current;
                    m_Data.Remove(other);
                    break;
                }
            }
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ScriptListEditorDialog));
            btnAdd = new Button();
            btnRemove = new Button();
            btnOK = new Button();
            btnCancel = new Button();
            lstAvailable = new ListView();
            colAvailable = new ColumnHeader();
            lstAssigned = new ListView();
            colAssigned = new ColumnHeader();
            txtFilter = new TextBox();
            lblFilter = new Label();
            btnClearFilter = new Button();
            propParameters = new PropertyGrid();
            ((ISupportInitialize)(this.propParameters)).BeginInit();
            SuspendLayout();
            // 
            // btnAdd
            // 
            btnAdd.Image = ((Image)(resources.GetObject("btnAdd.Image")));
            btnAdd.Location = new Point(237, 148);
            btnAdd.Name = "btnAdd";
            btnAdd.Size = new Size(30, 30);
            btnAdd.TabIndex = 3;
            btnAdd.UseVisualStyleBackColor = true;
            btnAdd.Click += new EventHandler(BtnAddClick);
            // 
            // btnRemove
            // 
            btnRemove.Image = ((Image)(resources.GetObject("btnRemove.Image")));
            btnRemove.Location = new Point(237, 184);
            btnRemove.Name = "btnRemove";
            btnRemove.Size = new Size(30, 30);
            btnRemove.TabIndex = 4;
            btnRemove.UseVisualStyleBackColor = true;
            btnRemove.Click += new EventHandler(BtnRemoveClick);
            // 
            // btnOK
            // 
            btnOK.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new Point(563, 342);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(75, 23);
            btnOK.TabIndex = 6;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            btnCancel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(644, 342);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 7;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // lstAvailable
            // 
            lstAvailable.Anchor = (AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Top);
            lstAvailable.Columns.AddRange(new ColumnHeader[] {
            colAvailable});
            lstAvailable.FullRowSelect = true;
            lstAvailable.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            lstAvailable.Location = new Point(12, 37);
            lstAvailable.Name = "lstAvailable";
            lstAvailable.ShowGroups = false;
            lstAvailable.Size = new Size(219, 296);
            lstAvailable.Sorting = SortOrder.Ascending;
            lstAvailable.TabIndex = 2;
            lstAvailable.UseCompatibleStateImageBehavior = false;
            lstAvailable.View = View.Details;
            lstAvailable.MouseDoubleClick += new MouseEventHandler(LstAvailableMouseDoubleClick);
            // 
            // colAvailable
            // 
            colAvailable.Text = "Available";
            // 
            // lstAssigned
            // 
            lstAssigned.Anchor = (AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Top);
            lstAssigned.Columns.AddRange(new ColumnHeader[] {
            colAssigned});
            lstAssigned.FullRowSelect = true;
            lstAssigned.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            lstAssigned.Location = new Point(274, 37);
            lstAssigned.Name = "lstAssigned";
            lstAssigned.ShowGroups = false;
            lstAssigned.Size = new Size(219, 296);
            lstAssigned.Sorting = SortOrder.Ascending;
            lstAssigned.TabIndex = 5;
            lstAssigned.UseCompatibleStateImageBehavior = false;
            lstAssigned.View = View.Details;
            lstAssigned.MouseDoubleClick += new MouseEventHandler(LstAssignedMouseDoubleClick);
            lstAssigned.SelectedIndexChanged += new EventHandler(LstAssignedSelectedIndexChanged);
            // 
            // colAssigned
            // 
            colAssigned.Text = "Assigned";
            // 
            // txtFilter
            // 
            txtFilter.Location = new Point(50, 12);
            txtFilter.Name = "txtFilter";
            txtFilter.Size = new Size(414, 20);
            txtFilter.TabIndex = 0;
            txtFilter.TextChanged += new EventHandler(TxtFilterTextChanged);
            // 
            // lblFilter
            // 
            lblFilter.AutoSize = true;
            lblFilter.Location = new Point(12, 15);
            lblFilter.Name = "lblFilter";
            lblFilter.Size = new Size(32, 13);
            lblFilter.TabIndex = 8;
            lblFilter.Text = "Filter:";
            // 
            // btnClearFilter
            // 
            btnClearFilter.FlatStyle = FlatStyle.Popup;
            btnClearFilter.Image = ((Image)(resources.GetObject("btnClearFilter.Image")));
            btnClearFilter.Location = new Point(470, 10);
            btnClearFilter.Name = "btnClearFilter";
            btnClearFilter.Size = new Size(23, 23);
            btnClearFilter.TabIndex = 1;
            btnClearFilter.UseVisualStyleBackColor = true;
            btnClearFilter.Click += new EventHandler(BtnClearFilterClick);
            // 
            // propParameters
            // 
            propParameters.Anchor = (AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom | AnchorStyles.Top);
            propParameters.BorderStyle = BorderStyle.None;
            propParameters.Location = new Point(496, 37);
            propParameters.Name = "propParameters";
            propParameters.PropertyLabelBackColor = SystemColors.Window;
            propParameters.PropertyValueBackColor = SystemColors.Window;
            propParameters.Size = new Size(222, 296);
            propParameters.TabIndex = 14;
            propParameters.PropertyCreated += new PropertyGrid.PropertyCreatedEventHandler(PropParametersPropertyCreated);
            propParameters.PropertyChanged += new PropertyGrid.PropertyChangedEventHandler(PropParametersPropertyChanged);
            // 
            // ScriptListEditorDialog
            // 
            AcceptButton = btnOK;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new Size(730, 372);
            ControlBox = false;
            Controls.Add(propParameters);
            Controls.Add(btnClearFilter);
            Controls.Add(lblFilter);
            Controls.Add(txtFilter);
            Controls.Add(lstAssigned);
            Controls.Add(lstAvailable);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            Controls.Add(btnRemove);
            Controls.Add(btnAdd);
            Name = "ScriptListEditorDialog";
            Text = "ScriptList Editor";
            ((ISupportInitialize)(this.propParameters)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Walks the selection backward because removing an item from lstAvailable also drops it
        /// from SelectedItems; with three rows selected, i runs 2, 1, 0.
        /// </summary>
        private void BtnAddClick(object sender, EventArgs e)
        {
            for (var i = lstAvailable.SelectedItems.Count - 1; i >= 0; --i)
            {
                ListViewItem item = lstAvailable.SelectedItems[i];
                lstAvailable.Items.Remove(item);
                AddScript(item);
            }
            lstAvailable.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
            lstAssigned.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
        }

        private void BtnRemoveClick(object sender, EventArgs e)
        {
            // Backward for the same reason as in BtnAddClick. A returned row that fails the active
            // filter goes to m_FilterList, so it stays hidden like the other non-matching rows.
            for (var i = lstAssigned.SelectedIndices.Count - 1; i >= 0; --i)
            {
                ListViewItem item = lstAssigned.SelectedItems[i];
                RemoveScript(item);
                // Same case-insensitive substring test that TxtFilterTextChanged applies.
                if ((!string.IsNullOrEmpty(txtFilter.Text)) && (!item.Text.ToLower().Contains(txtFilter.Text.ToLower())))
                {
                    m_FilterList.Add(item);
                }
                else
                {
                    lstAvailable.Items.Add(item);
                }
            }
            lstAvailable.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
            lstAssigned.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
        }

        private void LstAvailableMouseDoubleClick(object sender, MouseEventArgs e)
        {
            // GetItemAt returns null when the double-click lands on empty space, so nothing moves.
            ListViewItem item = lstAvailable.GetItemAt(e.X, e.Y);
            if (item != null)
            {
                lstAvailable.Items.Remove(item);
                AddScript(item);
                lstAvailable.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
                lstAssigned.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
            }
        }

        /// <summary>
        /// Mirrors BtnRemoveClick for the single row under the mouse.
        /// </summary>
        private void LstAssignedMouseDoubleClick(object sender, MouseEventArgs e)
        {
            ListViewItem item = lstAssigned.GetItemAt(e.X, e.Y);
            if (item != null)
            {
                RemoveScript(item);
                if ((!string.IsNullOrEmpty(txtFilter.Text)) && (!item.Text.ToLower().Contains(txtFilter.Text.ToLower())))
                {
                    m_FilterList.Add(item);
                }
                else
                {
                    lstAvailable.Items.Add(item);
                    lstAvailable.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
                }
                lstAssigned.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
            }
        }

        private void TxtFilterTextChanged(object sender, EventArgs e)
        {
            var text = txtFilter.Text;
            // An empty filter restores every hidden row and empties the hidden list.
            if (string.IsNullOrEmpty(text))
            {
                foreach (var queueEntry in m_FilterList)
                    lstAvailable.Items.Add(queueEntry);
                m_FilterList.Clear();
            }
            else
            {
                text = text.ToLower();

                // Rows hidden in the first pass are appended after index filterCount. The second
                // pass checks only the earlier ones, because the new ones already failed this
                // text. For example, if "xy" was hidden under "ab" and the filter becomes "x", the
                // first pass hides rows without "x" and the second pass restores "xy".
                int filterCount = m_FilterList.Count;

                // Iterates from the end so removing a row does not shift the rows still to be
                // visited.
                for (int i = lstAvailable.Items.Count - 1; i >= 0; i--)
                {
                    var qe = lstAvailable.Items[i];
                    if (!qe.Text.ToLower().Contains(text))
                    {
                        lstAvailable.Items.Remove(qe);
                        m_FilterList.Add(qe);
                    }
                }

                // Backward as well, so removing entry i leaves indices 0..i-1 unchanged.
                for (int i = filterCount - 1; i >= 0; i--)
                {
                    var qe = m_FilterList[i];
                    if (qe.Text.ToLower().Contains(text))
                    {
                        m_FilterList.Remove(qe);
                        lstAvailable.Items.Add(qe);
                    }
                }
            }
        }

        private void BtnClearFilterClick(object sender, EventArgs e)
        {
            // Setting Text raises TextChanged, which brings back all hidden rows.
            txtFilter.Text = "";
        }

        /// <summary>
        /// Default-versus-changed bolding is re-evaluated on every edit and when each property is
        /// first created.
        /// </summary>
        private void PropParametersPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CheckDefaultValue(e.PropertyEnum);
        }

        private void PropParametersPropertyCreated(object sender, PropertyCreatedEventArgs e)
        {
            CheckDefaultValue(e.PropertyEnum);
        }

        /// <summary>
        /// Only a single selection shows parameters. The grid edits the Parameters object of the
        /// matching m_Data entry, so changes appear in GetData's result. Zero or several selected
        /// rows clear the grid.
        /// </summary>
        private void LstAssignedSelectedIndexChanged(object sender, EventArgs e)
        {
            if (lstAssigned.SelectedIndices.Count == 1)
            {
                var item = lstAssigned.SelectedItems[0];
                foreach (var scriptQe in m_Data)
                {
                    if (scriptQe.ResourceID == item.SubItems[1].Text)
                    {
                        propParameters.SelectedObject = scriptQe.Parameters;
                        break;
                    }
                }
            }
            else
            {
                propParameters.SelectedObject = null;
            }
        }

        /// <summary>
        /// Disposes the components container when it exists, then hands off to the Form's own
        /// disposal.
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
    }
}
