/*
 * Shows the debug parameters of the script object now open in the editor as a five-column grid of
 * File, Scope, Name, Value and Type, narrowed by three filter boxes. Debug data reaches
 * RefreshGrid from three places: a script break, a 500 ms timer tick while debugging, and each
 * change of a filter box. RefreshGrid turns every parameter into strings and drops those that
 * FilterScriptParam rejects. It then either rebuilds the grid or only rewrites the values,
 * comparing against the rows already shown and the object handle it kept from the last call.
 * CreateRegexFilter turns each box's text into the regex fields that FilterScriptParam reads, and
 * the panel registers itself with its parent debug panel when shown and removes itself on dispose.
 */
using ls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using BelraLor;
using AlnoTix;

namespace EoCPlugin
{
    public partial class ScriptWatchPanel : DockContent
    {
        /// <summary>
        /// Matches OnUpdateGrid's signature so a tick arriving on another thread can be passed to
        /// Invoke and rerun on the form's thread.
        /// </summary>
        private delegate void OnUpdateGridCallback(object sender, EventArgs e);


        /// <summary>
        /// May be null; when set, it is told when this panel becomes visible and when it is
        /// disposed.
        /// </summary>
        private ScriptDebugPanel m_ParentDebugPanel = null;
        private ScriptParameters m_ScriptParameters = null;

        // UI Filters
        //
        private Regex m_FilterFileRegex = null;
        /// <summary>
        /// Like the file filter, these stay null while their boxes are blank, and FilterScriptParam
        /// then skips that column.
        /// </summary>
        private Regex m_FilterScopeRegex = null;
        private Regex m_FilterNameRegex = null;

        // Update Timer
        //
        private ulong m_CurrentObject = 0;
        private System.Windows.Forms.Timer m_UpdateTimer = null;

        private System.Windows.Forms.FlowLayoutPanel m_FlowLayoutPanel;
        private System.Windows.Forms.Label m_FileFiltersLabel;
        private System.Windows.Forms.TextBox m_FileFiltersTextBox;
        private System.Windows.Forms.Label m_ScopeFiltersLabel;
        private System.Windows.Forms.TextBox m_ScopeFiltersTextBox;
        private System.Windows.Forms.Label m_NameFiltersLabel;
        private System.Windows.Forms.TextBox m_NameFiltersTextBox;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_ColumnFile;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_ColumnScope;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_ColumnName;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_ColumnValue;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_ColumnType;
        private System.Windows.Forms.DataGridView m_GridWatch;
        private System.ComponentModel.Container components;


        /// <summary>
        /// The timer is created before InitializeComponent, so the catch block below never meets a
        /// null timer field, and it is started only once the controls it refreshes exist.
        /// </summary>
        public ScriptWatchPanel(ScriptDebugPanel parentDebugPanel)
        {
            m_ParentDebugPanel = parentDebugPanel;
            m_ScriptParameters = new ScriptParameters();
            m_FilterFileRegex = null;
            m_FilterScopeRegex = null;
            m_FilterNameRegex = null;
            m_CurrentObject = 0;
            m_UpdateTimer = new System.Windows.Forms.Timer();

            // Load content
            //
            try
            {
                InitializeComponent();

                // Set window properties
                //
                this.PersistsInGame = true;

                // Start update timer
                //
                m_UpdateTimer.Tick += new EventHandler(OnUpdateGrid);
                // The grid is polled every 500 ms while debugging.
                m_UpdateTimer.Interval = 500;
                m_UpdateTimer.Start();

                // Refresh
                //
                Refresh();
            }
            catch
            {
                // On a failed setup the partly built form is disposed before the exception goes on
                // to the caller.
                base.Dispose(true);
                throw;
            }
        }


        public bool PersistsInGame { get; set; }

        /// <summary>
        /// The pointer has to stay valid for the whole call, because RefreshGrid reads every
        /// parameter through it before returning.
        /// </summary>
        public unsafe void OnScriptBreak(ScriptDebugData* debugData)
        {
            // The false flag is the same one the timer passes; the filter handlers pass true.
            RefreshGrid(debugData, false);
        }


        /// <summary>
        /// Shows the parameters of the object that pass the filters. The grid is rebuilt when
        /// forced, when another object is shown or when the rows differ; otherwise only the values
        /// are updated, so the selection and scroll position stay.
        /// </summary>
        private unsafe void RefreshGrid(ScriptDebugData* debugData, bool force)
        {
            List<string[]> rows = new List<string[]>();
            // With a ParamCount of zero, rows stays empty; if the grid still holds rows, the count
            // test below then forces a rebuild that clears it.
            for (int i = 0; i < debugData->ParamCount; ++i)
            {
                ScriptDebugParam* param = &debugData->Params[i];
                // Each text field is read up to its terminating null, giving one string per column
                // in grid order: file, scope, name, value, type.
                string[] row = { new string(param->File.mData), new string(param->Scope.mData), new string(param->Name.mData), new string(param->Value.mData), new string(param->Type.mData) };
                // FilterScriptParam returns true for rows to hide, so only rows that pass every
                // set filter are kept.
                if (!FilterScriptParam(row[0], row[1], row[2]))
                {
                    rows.Add(row);
                }
            }

            // The grid's last row is the empty new row.
            bool rebuild = force || m_CurrentObject != debugData->ObjectHandle || rows.Count != m_GridWatch.Rows.Count - 1;
            // When handle and count agree, rows are compared by position on name and scope.
            // Example: the grid shows a and b plus the new row (Rows.Count 3), and the data now
            // gives a and c, so the counts agree at 2 but row 1's name differs and the grid is
            // rebuilt.
            for (int i = 0; !rebuild && i < rows.Count; ++i)
            {
                rebuild = (string)m_GridWatch.Rows[i].Cells[2].Value != rows[i][2] || (string)m_GridWatch.Rows[i].Cells[1].Value != rows[i][1];
            }

            // Stored before the grid is touched so the next call compares against the object shown
            // now, whichever branch runs.
            m_CurrentObject = debugData->ObjectHandle;
            if (rebuild)
            {
                m_GridWatch.Rows.Clear();
                foreach (string[] row in rows)
                {
                    m_GridWatch.Rows.Add(row);
                }
            }
            else
            {
                for (int i = 0; i < rows.Count; ++i)
                {
                    // Only the Value column is rewritten, so the file and type cells keep the text
                    // from the last rebuild.
                    m_GridWatch.Rows[i].Cells[3].Value = rows[i][3];
                }
            }
        }

        /// <summary>
        /// The grid is added before the filter bar, so the bar docks to the top first and the grid
        /// fills what is left. The column fill weights 20, 20, 20, 30 and 10 add up to 100, and the
        /// three TextChanged handlers and VisibleChanged are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.m_GridWatch = new System.Windows.Forms.DataGridView();
            this.m_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.m_FileFiltersLabel = new System.Windows.Forms.Label();
            this.m_FileFiltersTextBox = new System.Windows.Forms.TextBox();
            this.m_ColumnFile = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_ColumnScope = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_ColumnName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_ColumnValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_ColumnType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_ScopeFiltersLabel = new System.Windows.Forms.Label();
            this.m_ScopeFiltersTextBox = new System.Windows.Forms.TextBox();
            this.m_NameFiltersLabel = new System.Windows.Forms.Label();
            this.m_NameFiltersTextBox = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_GridWatch)).BeginInit();
            this.m_FlowLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_GridWatch
            // 
            this.m_GridWatch.AllowUserToResizeRows = false;
            this.m_GridWatch.BackgroundColor = System.Drawing.Color.White;
            this.m_GridWatch.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_GridWatch.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_ColumnFile,
            this.m_ColumnScope,
            this.m_ColumnName,
            this.m_ColumnValue,
            this.m_ColumnType});
            this.m_GridWatch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_GridWatch.Location = new System.Drawing.Point(0, 32);
            this.m_GridWatch.MultiSelect = false;
            this.m_GridWatch.Name = "m_GridWatch";
            this.m_GridWatch.RowHeadersVisible = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.White;
            this.m_GridWatch.RowsDefaultCellStyle = dataGridViewCellStyle1;
            this.m_GridWatch.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_GridWatch.Size = new System.Drawing.Size(848, 258);
            this.m_GridWatch.TabIndex = 0;
            // 
            // m_FlowLayoutPanel
            // 
            this.m_FlowLayoutPanel.Controls.Add(this.m_FileFiltersLabel);
            this.m_FlowLayoutPanel.Controls.Add(this.m_FileFiltersTextBox);
            this.m_FlowLayoutPanel.Controls.Add(this.m_ScopeFiltersLabel);
            this.m_FlowLayoutPanel.Controls.Add(this.m_ScopeFiltersTextBox);
            this.m_FlowLayoutPanel.Controls.Add(this.m_NameFiltersLabel);
            this.m_FlowLayoutPanel.Controls.Add(this.m_NameFiltersTextBox);
            this.m_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_FlowLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.m_FlowLayoutPanel.Name = "m_FlowLayoutPanel";
            this.m_FlowLayoutPanel.Size = new System.Drawing.Size(848, 32);
            this.m_FlowLayoutPanel.TabIndex = 1;
            // 
            // m_FileFiltersLabel
            // 
            this.m_FileFiltersLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_FileFiltersLabel.AutoSize = true;
            this.m_FileFiltersLabel.Location = new System.Drawing.Point(3, 6);
            this.m_FileFiltersLabel.Name = "m_FileFiltersLabel";
            this.m_FileFiltersLabel.Size = new System.Drawing.Size(48, 13);
            this.m_FileFiltersLabel.TabIndex = 0;
            this.m_FileFiltersLabel.Text = "File filters:";
            // 
            // m_FileFiltersTextBox
            // 
            this.m_FileFiltersTextBox.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_FileFiltersTextBox.Location = new System.Drawing.Point(57, 3);
            this.m_FileFiltersTextBox.Name = "m_FileFiltersTextBox";
            this.m_FileFiltersTextBox.Size = new System.Drawing.Size(208, 20);
            this.m_FileFiltersTextBox.TabIndex = 1;
            this.m_FileFiltersTextBox.TextChanged += new System.EventHandler(this.OnFileFiltersTextBoxTextChanged);
            // 
            // m_ColumnFile
            // 
            this.m_ColumnFile.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.m_ColumnFile.FillWeight = 20F;
            this.m_ColumnFile.HeaderText = "File";
            this.m_ColumnFile.Name = "m_ColumnFile";
            this.m_ColumnFile.ReadOnly = true;
            // 
            // m_ColumnScope
            // 
            this.m_ColumnScope.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.m_ColumnScope.FillWeight = 20F;
            this.m_ColumnScope.HeaderText = "Scope";
            this.m_ColumnScope.Name = "m_ColumnScope";
            this.m_ColumnScope.ReadOnly = true;
            // 
            // m_ColumnName
            // 
            this.m_ColumnName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.m_ColumnName.FillWeight = 20F;
            this.m_ColumnName.HeaderText = "Name";
            this.m_ColumnName.Name = "m_ColumnName";
            this.m_ColumnName.ReadOnly = true;
            this.m_ColumnName.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // m_ColumnValue
            // 
            this.m_ColumnValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.m_ColumnValue.FillWeight = 30F;
            this.m_ColumnValue.HeaderText = "Value";
            this.m_ColumnValue.Name = "m_ColumnValue";
            this.m_ColumnValue.ReadOnly = true;
            this.m_ColumnValue.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // m_ColumnType
            // 
            this.m_ColumnType.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.m_ColumnType.FillWeight = 10F;
            this.m_ColumnType.HeaderText = "Type";
            this.m_ColumnType.Name = "m_ColumnType";
            this.m_ColumnType.ReadOnly = true;
            this.m_ColumnType.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // m_ScopeFiltersLabel
            // 
            this.m_ScopeFiltersLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_ScopeFiltersLabel.AutoSize = true;
            this.m_ScopeFiltersLabel.Location = new System.Drawing.Point(271, 6);
            this.m_ScopeFiltersLabel.Name = "m_ScopeFiltersLabel";
            this.m_ScopeFiltersLabel.Size = new System.Drawing.Size(64, 13);
            this.m_ScopeFiltersLabel.TabIndex = 2;
            this.m_ScopeFiltersLabel.Text = "Scope filters:";
            // 
            // m_ScopeFiltersTextBox
            // 
            this.m_ScopeFiltersTextBox.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_ScopeFiltersTextBox.Location = new System.Drawing.Point(341, 3);
            this.m_ScopeFiltersTextBox.Name = "m_ScopeFiltersTextBox";
            this.m_ScopeFiltersTextBox.Size = new System.Drawing.Size(208, 20);
            this.m_ScopeFiltersTextBox.TabIndex = 3;
            this.m_ScopeFiltersTextBox.TextChanged += new System.EventHandler(this.OnScopeFiltersTextBoxTextChanged);
            // 
            // m_NameFiltersLabel
            // 
            this.m_NameFiltersLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_NameFiltersLabel.AutoSize = true;
            this.m_NameFiltersLabel.Location = new System.Drawing.Point(555, 6);
            this.m_NameFiltersLabel.Name = "m_NameFiltersLabel";
            this.m_NameFiltersLabel.Size = new System.Drawing.Size(61, 13);
            this.m_NameFiltersLabel.TabIndex = 4;
            this.m_NameFiltersLabel.Text = "Name filters:";
            // 
            // m_NameFiltersTextBox
            // 
            this.m_NameFiltersTextBox.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_NameFiltersTextBox.Location = new System.Drawing.Point(622, 3);
            this.m_NameFiltersTextBox.Name = "m_NameFiltersTextBox";
            this.m_NameFiltersTextBox.Size = new System.Drawing.Size(208, 20);
            this.m_NameFiltersTextBox.TabIndex = 5;
            this.m_NameFiltersTextBox.TextChanged += new System.EventHandler(this.OnNameFiltersTextBoxTextChanged);
            // 
            // ScriptWatchPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(848, 290);
            this.Controls.Add(this.m_GridWatch);
            this.Controls.Add(this.m_FlowLayoutPanel);
            this.Name = "ScriptWatchPanel";
            this.Text = "Watch";
            this.VisibleChanged += new System.EventHandler(this.OnVisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.m_GridWatch)).EndInit();
            this.m_FlowLayoutPanel.ResumeLayout(false);
            this.m_FlowLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
        }


        private void OnVisibleChanged(object sender, EventArgs e)
        {
            // Only becoming visible updates the parent's current panel; hiding leaves it
            // unchanged.
            if (this.Visible == true)
            {
                if (m_ParentDebugPanel != null)
                {
                    m_ParentDebugPanel.CurrentPanel = this;
                }
            }
        }

        private void OnCellEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 0)
            {
                Refresh();
            }
        }

        private unsafe void OnFileFiltersTextBoxTextChanged(object sender, EventArgs e)
        {
            // The regex is rebuilt on each keystroke and applied at once instead of waiting for
            // the next timer tick.
            m_FilterFileRegex = CreateRegexFilter(m_FileFiltersTextBox.Text);

            // Refresh now
            //
            ScriptObjectPanel objectPanel = MScriptManager.ScriptEditor.GetCurrentScriptObjectPanel();
            // With no script object panel open, nothing is redrawn now, but the new filter stays
            // in its field and is used on the next refresh.
            if (objectPanel != null)
            {
                // The debug data pointer is used only within this call and is skipped when null.
                ScriptDebugData* debugData = MScriptManager.ScriptDebugger.GetDebugData(objectPanel.ObjectHandle);
                if (debugData != null)
                {
                    // Forcing the rebuild makes the grid show the newly filtered rows at once,
                    // with no need for the row comparison to notice a change.
                    RefreshGrid(debugData, true);
                }
            }
        }

        private unsafe void OnScopeFiltersTextBoxTextChanged(object sender, EventArgs e)
        {
            // Same steps as the file filter, applied to the Scope column.
            m_FilterScopeRegex = CreateRegexFilter(m_ScopeFiltersTextBox.Text);

            // Refresh now
            //
            ScriptObjectPanel objectPanel = MScriptManager.ScriptEditor.GetCurrentScriptObjectPanel();
            if (objectPanel != null)
            {
                ScriptDebugData* debugData = MScriptManager.ScriptDebugger.GetDebugData(objectPanel.ObjectHandle);
                if (debugData != null)
                {
                    RefreshGrid(debugData, true);
                }
            }
        }

        private unsafe void OnNameFiltersTextBoxTextChanged(object sender, EventArgs e)
        {
            // Same steps again, applied to the Name column.
            m_FilterNameRegex = CreateRegexFilter(m_NameFiltersTextBox.Text);

            // Refresh now
            //
            ScriptObjectPanel objectPanel = MScriptManager.ScriptEditor.GetCurrentScriptObjectPanel();
            if (objectPanel != null)
            {
                ScriptDebugData* debugData = MScriptManager.ScriptDebugger.GetDebugData(objectPanel.ObjectHandle);
                if (debugData != null)
                {
                    RefreshGrid(debugData, true);
                }
            }
        }

        /// <summary>
        /// Returns null for blank text; otherwise returns a case-insensitive pattern that matches a
        /// string containing any of the space-separated words as literal text.
        /// </summary>
        private Regex CreateRegexFilter(string text)
        {
            // Empty or blank text yields no regex, and a null filter lets every row through.
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }

            // Escape text (allows for accurate string search if user splits text with slashes)
            //
            string regex = "";
            // Escaping first makes typed characters match literally; Regex.Escape turns a space
            // into "\ ", which the next step undoes so spaces can split the words.
            string escapedText = Regex.Escape(text);

            // Unescape spaces
            //
            escapedText = escapedText.Replace(@"\ ", " ");

            // After unescaping, a plain space is the only separator, so "a  b" gives "a", "" and
            // "b".
            string[] tokens = escapedText.Split(' ');

            regex = "";

            for (int i = 0; i < tokens.Length; ++i)
            { 
                string token = tokens[i];

                // Repeated spaces leave empty tokens, which are skipped so they do not add a
                // pattern that matches everything.
                if (token.Length<=0) continue;

                // The "|" goes in only between patterns, so the result never starts or ends with
                // an empty alternative.
                if (regex.Length > 0) regex += "|";

                // Each word becomes a lookahead over the whole string, joined by "|", so a row
                // matches when it contains any one word. Example: "foo bar" gives
                // (^(?=.*foo).*$)|(^(?=.*bar).*$).
                regex  += @"(^(?=.*" + token +").*$)";
            }

            string replace = ")(?=.*";
            escapedText.Replace(@"\ ", replace);

            // and make sure we do case insensitive compares,
            // the whole point of this filter is to be nice to
            // the user.

            Regex r = new Regex(regex, RegexOptions.IgnoreCase);
            return r;
        }

        /// <summary>
        /// Returns true when the row should be hidden: any set filter that fails to match hides it,
        /// and all three must pass to keep it.
        /// </summary>
        private bool FilterScriptParam(string file, string scope, string name)
        {
            // Match File
            //
            Regex fileRegex = m_FilterFileRegex;
            // Filters are checked in the order file, scope, name, and the first that fails ends
            // the check.
            if (fileRegex != null)
            {
                if (fileRegex.IsMatch(file) == false)
                {
                    return true;
                }
            }

            // Match Scope
            //
            Regex scopeRegex = m_FilterScopeRegex;
            if (scopeRegex != null)
            {
                if (scopeRegex.IsMatch(scope) == false)
                {
                    return true;
                }
            }

            // Match Name
            //
            Regex nameRegex = m_FilterNameRegex;
            if (nameRegex != null)
            {
                if (nameRegex.IsMatch(name) == false)
                {
                    return true;
                }
            }

            // Reached when every set filter matched, or when all three are null, so the row is
            // shown.
            return false;
        }


        /// <summary>
        /// Timer tick that redraws the grid only while debugging and only for the script object
        /// panel now shown in the editor.
        /// </summary>
        private unsafe void OnUpdateGrid(object sender, EventArgs e)
        {
            // A Windows Forms timer ticks on the thread that owns the form, so the direct branch
            // is the usual one; the other branch covers a call made from another thread.
            if (!InvokeRequired && !m_GridWatch.InvokeRequired)
            {
                // When not debugging, the grid keeps whatever it last showed.
                if (MScriptManager.ScriptDebugger.IsDebugging)
                {
                    ScriptObjectPanel objectPanel = MScriptManager.ScriptEditor.GetCurrentScriptObjectPanel();
                    if (objectPanel != null)
                    {
                        // The current editor panel's handle is used, so switching panels changes
                        // m_CurrentObject and makes RefreshGrid rebuild.
                        ScriptDebugData* debugData = MScriptManager.ScriptDebugger.GetDebugData(objectPanel.ObjectHandle);
                        if (debugData != null)
                        {
                            RefreshGrid(debugData, false);
                        }
                    }
                }
            }
            else
            {
                // Invoke reruns this same handler on the form's thread, where the InvokeRequired
                // checks are false and the direct branch runs.
                OnUpdateGridCallback cb = new OnUpdateGridCallback(OnUpdateGrid);
                Object[] args = new Object[] { sender, e };
                // Invoke waits for the UI thread to finish the refresh before returning, unlike
                // the queued call in the output panel.
                Invoke(cb, args);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Freeing components, telling the parent and stopping the timer happen only on an
            // explicit dispose; stopping keeps later ticks from reaching the grid after the form
            // is gone.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                if (m_ParentDebugPanel != null)
                {
                    // Removes this watch panel's entry from the parent, pairing with the
                    // registration done in OnVisibleChanged.
                    m_ParentDebugPanel.RemovePanel(EDebugPanelType.DEBUG_PANEL_WATCH);
                }

                // Stop update timer
                //
                m_UpdateTimer.Stop();
            }
            // The base dispose runs in both cases, after this class's own cleanup.
            base.Dispose(disposing);
        }
    }
}
