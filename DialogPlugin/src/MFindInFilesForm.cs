/*
 * A Windows Forms dialog that searches the dialogs under a folder for a text string on a
 * background thread and lists the matches in a sortable virtual list. Clicking Find builds an
 * MFindInFilesOptions from the checkboxes, a fresh cancellation token and two callbacks that post
 * back to the UI thread. The worker counts the dialogs, sets the progress maximum, then hands the
 * options to the plugin interface's SearchDialogsInFiles. Results collect in m_PendingResults,
 * which MSearchSorter wraps and the list view reads by index. A null file name or null result list
 * ends the search through StopSearching, which re-enables Find; PluginInterface must be set before
 * browsing or searching.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace AlreRio
{
	/// <summary>
	/// Hidden rather than destroyed when the user closes it, so one instance can be shown
	/// repeatedly.
	/// </summary>
	public class MFindInFilesForm : Form
	{
		/// <summary>
		/// Raised on the UI thread with the clicked ListViewItem as sender.
		/// </summary>
		public event EventHandler ResultDoubleClicked;

        private Label label1;
        /// <summary>
        /// Its Text is the search string; blank or whitespace text keeps Find disabled.
        /// </summary>
        private ComboBox cmbSearchText;
        private Label label2;
        /// <summary>
        /// Root folder for the search; it must exist on disk before Find is enabled.
        /// </summary>
        private TextBox txtSourceDirectory;
        private Button btnSourceDirectory;
        private GroupBox groupBox1;
        /// <summary>
        /// These six flags go into MFindInFilesOptions in the order logical name, UUID, text,
        /// flags, tags, ID.
        /// </summary>
        private CheckBox m_SearchTags;
        private CheckBox m_searchFlags;
        private CheckBox m_searchText;
        private CheckBox m_searchUUID;
        private CheckBox m_searchID;
        private CheckBox m_SearchLogicalName;
        private TableLayoutPanel tableLayoutPanel1;
        private GroupBox groupBox2;
        /// <summary>
        /// Passed to both the dialog count and the search, so the progress maximum covers the same
        /// folders that are searched.
        /// </summary>
        private CheckBox m_searchInSubfolders;
        private CheckBox m_matchCase;
        private Label lblSearchingInFileProgress;
        private ProgressBar progressBarSearching;
        private Button btnStartFind;
        private Button btnCancelFind;
        private Label label3;
        private Label lblNumberItemsFound;
        private Button btnClose;
        /// <summary>
        /// Switches to virtual mode on the first search, after which rows come only from m_Sorter.
        /// </summary>
        private CustomListView lvResults;
        private System.ComponentModel.Container components;

        public MFindInFilesForm()
        {
            InitializeComponent();
            // The fields are still empty here, so Find starts disabled.
            CheckStartConditions();

            lblSearchingInFileProgress.Text = "";
            // Created once, so the first search has a list to clear.
            m_PendingResults = new List<ListViewItem>();

            lvResults.RetrieveVirtualItem += lvResults_RetrieveVirtualItem;
            lvResults.MouseDoubleClick += OnMouseDoubleClick;
            lvResults.ColumnClick += OnColumnClick;

            // Column order matches each result array: index 1 is the UUID and index 3 is the file
            // path, which the double-click handler reads.
            lvResults.Columns.Add("Logical Name");
            lvResults.Columns.Add("UUID");
            lvResults.Columns.Add("Found in");
            lvResults.Columns.Add("Found in file");

            // Widths fit the headers only; columns 1 to 3 are resized to their contents as results
            // arrive.
            lvResults.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);

            FormClosing += OnClosing;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            label1 = new Label();
            cmbSearchText = new ComboBox();
            label2 = new Label();
            txtSourceDirectory = new TextBox();
            btnSourceDirectory = new Button();
            groupBox1 = new GroupBox();
            m_SearchTags = new CheckBox();
            m_searchFlags = new CheckBox();
            m_searchText = new CheckBox();
            m_searchUUID = new CheckBox();
            m_searchID = new CheckBox();
            m_SearchLogicalName = new CheckBox();
            tableLayoutPanel1 = new TableLayoutPanel();
            groupBox2 = new GroupBox();
            m_searchInSubfolders = new CheckBox();
            m_matchCase = new CheckBox();
            lblSearchingInFileProgress = new Label();
            progressBarSearching = new ProgressBar();
            btnStartFind = new Button();
            btnCancelFind = new Button();
            label3 = new Label();
            lblNumberItemsFound = new Label();
            btnClose = new Button();
            lvResults = new CustomListView();
            groupBox1.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            groupBox2.SuspendLayout();
            SuspendLayout();
            //
            // label1
            //
            label1.AutoSize = true;
            label1.Location = new Point(13, 13);
            label1.Name = "label1";
            label1.Size = new Size(59, 13);
            label1.TabIndex = 0;
            label1.Text = "Search for:";
            //
            // cmbSearchText
            //
            cmbSearchText.FormattingEnabled = true;
            cmbSearchText.Location = new Point(105, 10);
            cmbSearchText.Name = "comboBox1";
            cmbSearchText.Size = new Size(342, 21);
            cmbSearchText.TabIndex = 1;
            cmbSearchText.TextChanged += OnTextChanged;
            //
            // label2
            //
            label2.AutoSize = true;
            label2.Location = new Point(13, 44);
            label2.Name = "label2";
            label2.Size = new Size(86, 13);
            label2.TabIndex = 2;
            label2.Text = "Source Directory";
            //
            // txtSourceDirectory
            //
            txtSourceDirectory.Location = new Point(105, 41);
            txtSourceDirectory.Name = "txtSourceDirectory";
            txtSourceDirectory.Size = new Size(342, 20);
            txtSourceDirectory.TabIndex = 3;
            txtSourceDirectory.TextChanged += txtSourceDirectory_TextChanged;
            //
            // btnSourceDirectory
            //
            btnSourceDirectory.Location = new Point(453, 39);
            btnSourceDirectory.Name = "btnSourceDirectory";
            btnSourceDirectory.Size = new Size(25, 23);
            btnSourceDirectory.TabIndex = 4;
            btnSourceDirectory.Text = "...";
            btnSourceDirectory.UseVisualStyleBackColor = true;
            btnSourceDirectory.Click += btnSourceDirectory_Click;
            //
            // groupBox1
            //
            groupBox1.AutoSize = true;
            groupBox1.Controls.Add(m_SearchTags);
            groupBox1.Controls.Add(m_searchFlags);
            groupBox1.Controls.Add(m_searchText);
            groupBox1.Controls.Add(m_searchUUID);
            groupBox1.Controls.Add(m_SearchLogicalName);
            groupBox1.Controls.Add(m_searchID);
            groupBox1.Dock = DockStyle.Fill;
            groupBox1.Location = new Point(3, 3);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(470, 128);
            groupBox1.TabIndex = 5;
            groupBox1.TabStop = false;
            groupBox1.Text = "Search Locations";
            //
            // m_SearchTags
            //
            m_SearchTags.AutoSize = true;
            m_SearchTags.Location = new Point(115, 20);
            m_SearchTags.Name = "m_SearchTags";
            m_SearchTags.Size = new Size(50, 17);
            m_SearchTags.TabIndex = 4;
            m_SearchTags.Text = "Tags";
            m_SearchTags.UseVisualStyleBackColor = true;
            //
            // m_searchFlags
            //
            m_searchFlags.AutoSize = true;
            m_searchFlags.Location = new Point(115, 44);
            m_searchFlags.Name = "m_searchFlags";
            m_searchFlags.Size = new Size(51, 17);
            m_searchFlags.TabIndex = 3;
            m_searchFlags.Text = "Flags";
            m_searchFlags.UseVisualStyleBackColor = true;
            //
            // m_searchText
            //
            m_searchText.AutoSize = true;
            m_searchText.Checked = true;
            m_searchText.CheckState = CheckState.Checked;
            m_searchText.Location = new Point(7, 92);
            m_searchText.Name = "m_searchText";
            m_searchText.Size = new Size(47, 17);
            m_searchText.TabIndex = 2;
            m_searchText.Text = "Text";
            m_searchText.UseVisualStyleBackColor = true;
            //
            // m_searchUUID
            //
            m_searchUUID.AutoSize = true;
            m_searchUUID.Location = new Point(7, 44);
            m_searchUUID.Name = "m_searchUUID";
            m_searchUUID.Size = new Size(53, 17);
            m_searchUUID.TabIndex = 1;
            m_searchUUID.Text = "UUID";
            m_searchUUID.UseVisualStyleBackColor = true;
            //
            // m_SearchLogicalName
            //
            m_SearchLogicalName.AutoSize = true;
            m_SearchLogicalName.Location = new Point(7, 20);
            m_SearchLogicalName.Name = "m_SearchLogicalName";
            m_SearchLogicalName.Size = new Size(91, 17);
            m_SearchLogicalName.TabIndex = 0;
            m_SearchLogicalName.Text = "Logical Name";
            m_SearchLogicalName.UseVisualStyleBackColor = true;
            //
            // m_searchID
            //
            m_searchID.AutoSize = true;
            m_searchID.Location = new Point(7, 68);
            m_searchID.Name = "m_searchID";
            m_searchID.Size = new Size(53, 17);
            m_searchID.TabIndex = 5;
            m_searchID.Text = "ID";
            m_searchID.UseVisualStyleBackColor = true;
            //
            // tableLayoutPanel1
            //
            tableLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tableLayoutPanel1.AutoSize = true;
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.Controls.Add(groupBox1, 0, 0);
            tableLayoutPanel1.Controls.Add(groupBox2, 1, 0);
            tableLayoutPanel1.Location = new Point(16, 81);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 1;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.Size = new Size(952, 134);
            tableLayoutPanel1.TabIndex = 6;
            //
            // groupBox2
            //
            groupBox2.AutoSize = true;
            groupBox2.Controls.Add(m_searchInSubfolders);
            groupBox2.Controls.Add(m_matchCase);
            groupBox2.Dock = DockStyle.Fill;
            groupBox2.Location = new Point(479, 3);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new Size(470, 128);
            groupBox2.TabIndex = 6;
            groupBox2.TabStop = false;
            groupBox2.Text = "Search Options";
            //
            // m_searchInSubfolders
            //
            m_searchInSubfolders.AutoSize = true;
            m_searchInSubfolders.Checked = true;
            m_searchInSubfolders.CheckState = CheckState.Checked;
            m_searchInSubfolders.Location = new Point(7, 44);
            m_searchInSubfolders.Name = "m_searchInSubfolders";
            m_searchInSubfolders.Size = new Size(122, 17);
            m_searchInSubfolders.TabIndex = 1;
            m_searchInSubfolders.Text = "Search in subfolders";
            m_searchInSubfolders.UseVisualStyleBackColor = true;
            //
            // m_matchCase
            //
            m_matchCase.AutoSize = true;
            m_matchCase.Location = new Point(7, 20);
            m_matchCase.Name = "m_matchCase";
            m_matchCase.Size = new Size(83, 17);
            m_matchCase.TabIndex = 0;
            m_matchCase.Text = "Match Case";
            m_matchCase.UseVisualStyleBackColor = true;
            //
            // lblSearchingInFileProgress
            //
            lblSearchingInFileProgress.AutoSize = true;
            lblSearchingInFileProgress.Location = new Point(9, 222);
            lblSearchingInFileProgress.Name = "lblSearchingInFileProgress";
            lblSearchingInFileProgress.Size = new Size(33, 13);
            lblSearchingInFileProgress.TabIndex = 7;
            lblSearchingInFileProgress.Text = "Done";
            //
            // progressBarSearching
            //
            progressBarSearching.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            progressBarSearching.Location = new Point(12, 242);
            progressBarSearching.Name = "progressBarSearching";
            progressBarSearching.Size = new Size(955, 23);
            progressBarSearching.TabIndex = 8;
            //
            // btnStartFind
            //
            btnStartFind.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnStartFind.Location = new Point(812, 272);
            btnStartFind.Name = "btnStartFind";
            btnStartFind.Size = new Size(75, 23);
            btnStartFind.TabIndex = 9;
            btnStartFind.Text = "Find";
            btnStartFind.UseVisualStyleBackColor = true;
            btnStartFind.Click += btnStartFind_Click;
            //
            // btnCancelFind
            //
            btnCancelFind.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnCancelFind.Location = new Point(894, 272);
            btnCancelFind.Name = "btnCancelFind";
            btnCancelFind.Size = new Size(75, 23);
            btnCancelFind.TabIndex = 10;
            btnCancelFind.Text = "Cancel";
            btnCancelFind.UseVisualStyleBackColor = true;
            btnCancelFind.Click += btnCancelFind_Click;
            //
            // label3
            //
            label3.AutoSize = true;
            label3.Location = new Point(13, 293);
            label3.Name = "label3";
            label3.Size = new Size(75, 13);
            label3.TabIndex = 11;
            label3.Text = "Results found:";
            //
            // lblNumberItemsFound
            //
            lblNumberItemsFound.AutoSize = true;
            lblNumberItemsFound.Location = new Point(94, 293);
            lblNumberItemsFound.Name = "lblNumberItemsFound";
            lblNumberItemsFound.Size = new Size(13, 13);
            lblNumberItemsFound.TabIndex = 12;
            lblNumberItemsFound.Text = "";
            //
            // btnClose
            //
            btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnClose.Location = new Point(894, 537);
            btnClose.Name = "btnClose";
            btnClose.Size = new Size(75, 23);
            btnClose.TabIndex = 13;
            btnClose.Text = "OK";
            btnClose.UseVisualStyleBackColor = true;
            btnClose.Click += btnClose_Click;
            //
            // lvResults
            //
            lvResults.Alignment = ListViewAlignment.Default;
            lvResults.AllowColumnReorder = true;
            lvResults.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lvResults.Location = new Point(12, 310);
            lvResults.Name = "lvResults";
            lvResults.Size = new Size(953, 221);
            lvResults.TabIndex = 14;
            lvResults.UseCompatibleStateImageBehavior = false;
            //
            // MFindInFilesForm
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(980, 567);
            Controls.Add(lvResults);
            Controls.Add(btnClose);
            Controls.Add(lblNumberItemsFound);
            Controls.Add(label3);
            Controls.Add(btnCancelFind);
            Controls.Add(btnStartFind);
            Controls.Add(progressBarSearching);
            Controls.Add(lblSearchingInFileProgress);
            Controls.Add(tableLayoutPanel1);
            Controls.Add(btnSourceDirectory);
            Controls.Add(txtSourceDirectory);
            Controls.Add(label2);
            Controls.Add(cmbSearchText);
            Controls.Add(label1);
            Name = "MFindInFilesForm";
            Text = "Find in files";
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Used with a synchronous Invoke so the worker can set the progress maximum on the UI
        /// thread.
        /// </summary>
        delegate void UpdateProgressItemsHandler(int maximum);

        /// <summary>
        /// Sets m_Searching first so CheckStartConditions leaves Find disabled until StopSearching
        /// clears it. The list and sorter are reset before the worker starts, because the worker's
        /// callbacks add to m_PendingResults.
        /// </summary>
        private void btnStartFind_Click(object sender, EventArgs e)
        {
            m_Searching = true;
            lblSearchingInFileProgress.Text = "";
            lblNumberItemsFound.Text = "0";
            btnStartFind.Enabled = false;

            m_PendingResults.Clear();

            // A new source for each search; callbacks compare the token they captured with this
            // field to tell whether their search is still current.
            m_Token = new CancellationTokenSource();

            // The sorter wraps the same list the callbacks fill, so rows added later are sorted
            // too.
            m_Sorter = new MSearchSorter(m_PendingResults);

            // The size is set to 0 before enabling virtual mode so no stale row indices are
            // requested from the emptied list.
            lvResults.VirtualListSize = 0;
            lvResults.VirtualMode = true;
            lvResults.View = View.Details;
            lvResults.Invalidate();
            lvResults.UseCompatibleStateImageBehavior = false;

            // Callbacks from an earlier search are dropped once a newer search has replaced its token.
            var token = m_Token;
            // Example: search A is running when Find starts search B; A's queued progress then
            // sees its token differ from m_Token and updates nothing.
            var progress = new MFindInFilesOptions.OnProgress((current, count) =>
                BeginInvoke(new Action(() => { if (token == m_Token) OnProgress(current, count); })));
            var item_found = new MFindInFilesOptions.OnItemFound(result =>
                BeginInvoke(new Action(() => { if (token == m_Token) OnResultFound(result); })));
            // The token travels with the options, so cancelling in StopSearching reaches the
            // search code.
            var options = new MFindInFilesOptions(cmbSearchText.Text, txtSourceDirectory.Text,
                                                  m_SearchLogicalName.Checked, m_searchUUID.Checked, m_searchText.Checked,
                                                  m_searchFlags.Checked, m_SearchTags.Checked, m_searchID.Checked, m_matchCase.Checked,
                                                  m_searchInSubfolders.Checked, m_Token, progress, item_found);

            Thread thread = new Thread(new ParameterizedThreadStart(OnSearchInFiles));
            // Background thread, so an unfinished search does not keep the process alive.
            thread.IsBackground = true;
            thread.Start(options);
        }

        private void btnSourceDirectory_Click(object sender, EventArgs e)
        {
            // Falls back to the plugin's default folder, turning forward slashes into backslashes
            // and trimming trailing ones, so "C:/data/" becomes "C:\data".
            var folderDialog = new FolderBrowserDialog
            {
                SelectedPath = BelraLor.IO.Directory.Exists(txtSourceDirectory.Text)
                                  ? txtSourceDirectory.Text
                                  : m_PluginInterface.GetDefaultDialogDirectory().Replace("/", "\\").TrimEnd('\\')
            };

            var result = folderDialog.ShowDialog(this);
            if(result == DialogResult.OK)
            {
                txtSourceDirectory.Text = folderDialog.SelectedPath;
            }

            // Runs even when the dialog is cancelled; on OK the TextChanged handler has already
            // run the same check.
            CheckStartConditions();
        }

        private void btnCancelFind_Click(object sender, EventArgs e)
        {
            // StopSearching resets the UI at once and does not wait for the worker thread to
            // finish.
            if (m_Searching)
            {
                StopSearching();
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            if (m_Searching)
            {
                StopSearching();
            }

            // Close raises FormClosing, where OnClosing may hide the form instead of closing it.
            Close();
        }

        /// <summary>
        /// True from a Find click until StopSearching; it gates the Find button and the cancel and
        /// close handlers.
        /// </summary>
        private bool m_Searching;

        /// <summary>
        /// Write-only. Setting it also prefills the source directory, which fires
        /// CheckStartConditions through TextChanged.
        /// </summary>
        public IDialogPluginInterface PluginInterface
        {
            set
            {
                m_PluginInterface = value;

                if(value != null)
                {
                    // Stored as given, without the slash cleanup the browse button applies.
                    txtSourceDirectory.Text = value.GetDefaultDialogDirectory();
                }
            }
        }

        private void UpdateProgressItems(int maximum)
        {
            // Runs on the UI thread because the worker reaches it through Invoke.
            progressBarSearching.Maximum = maximum;
        }

        /// <summary>
        /// Find is enabled only when idle, the directory exists and the search text is not blank.
        /// While searching, the button state is left unchanged.
        /// </summary>
        private void CheckStartConditions()
        {
            if (!m_Searching)
            {
                if (!string.IsNullOrWhiteSpace(txtSourceDirectory.Text)
                    && BelraLor.IO.Directory.Exists(txtSourceDirectory.Text)
                    && !string.IsNullOrWhiteSpace(cmbSearchText.Text))
                {
                    btnStartFind.Enabled = true;
                }
                else
                {
                    btnStartFind.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Called from the worker thread and re-posted to the UI thread. A null current marks the
        /// end of the search. If count is also 0 and the user did not cancel, the search is treated
        /// as failed.
        /// </summary>
        private void OnProgress(string current, int count)
        {
            if(InvokeRequired)
            {
                BeginInvoke(new MFindInFilesOptions.OnProgress(OnProgress), current, count);
            }
            else
            {
                if (current != null)
                {
                    lblSearchingInFileProgress.Text = "Searching file " + current;
                    // The label is repainted straight away so the file name shows even while the
                    // UI thread is busy with queued callbacks.
                    lblSearchingInFileProgress.Refresh();
                    // ProgressBar rejects values outside 0 to Maximum, so this relies on the
                    // worker having set Maximum to the dialog count first.
                    progressBarSearching.Value = count;
                }
                else
                {
                    if (count == 0 && !m_Token.IsCancellationRequested)
                    {
                        MessageBox.Show(this, "Could not search for files");
                    }

                    // Reached on every end-of-search signal, whether or not the failure message
                    // was shown.
                    StopSearching();
                }
            }
        }

        /// <summary>
        /// Worker-thread entry point. The argument must be an MFindInFilesOptions. The dialog count
        /// sets the progress maximum before the search starts, so later progress values stay within
        /// range. When nothing is found, StopSearching is marshalled to the UI thread.
        /// </summary>
        private void OnSearchInFiles(Object o)
        {
            // Called on the worker thread, so this plugin call runs off the UI thread.
            int number_dialogs =
                m_PluginInterface.GetNumberOfDialogsInDir(((MFindInFilesOptions)o).SourceDir,
                                                          ((MFindInFilesOptions)o).SearchInSubfolders);

            // With zero dialogs the search never starts, so no progress or result callback would
            // arrive to end it; stopping here re-enables Find.
            if (number_dialogs != 0)
            {
                if (InvokeRequired)
                {
                    // Invoke, not BeginInvoke, so Maximum is set before SearchDialogsInFiles can
                    // report a count above the old maximum.
                    progressBarSearching.Invoke(new UpdateProgressItemsHandler(UpdateProgressItems), number_dialogs);
                }
                else
                {
                    progressBarSearching.Maximum = number_dialogs;
                }

                // Progress and matches from this call reach the form only through the two
                // callbacks packed into the options.
                m_PluginInterface.SearchDialogsInFiles((MFindInFilesOptions)o);
            }
            else
            {
                if (InvokeRequired)
                {
                    // The token check stops an older worker from ending a newer search that
                    // replaced it.
                    Invoke(new Action(() => { if (((MFindInFilesOptions)o).Token == m_Token) StopSearching(); }));
                }
                else
                {
                    StopSearching();
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread. It may be reached more than once per search (cancel, end
        /// progress, null result), so every step here must be safe to repeat.
        /// </summary>
        private void StopSearching()
        {
            // m_Token is null only before the first search has started.
            if (m_Token != null)
            {
                // Cancelling an already-cancelled source does nothing, so repeated stops are
                // harmless.
                m_Token.Cancel();
            }

            lblSearchingInFileProgress.Text = "Done.";
            // Fills the bar even after a cancel or an empty search.
            progressBarSearching.Value = progressBarSearching.Maximum;
            // Cleared before CheckStartConditions so the Find button can be enabled again.
            m_Searching = false;

            // Resyncs the virtual size in case results arrived after the last update.
            lvResults.VirtualListSize = m_PendingResults.Count;

            CheckStartConditions();
        }

        /// <summary>
        /// Each string array becomes one row: logical name, UUID, found in, file path. A null list
        /// ends the search, just as a null file name does in OnProgress.
        /// </summary>
        private void OnResultFound(List<string[]> result)
        {
            if (InvokeRequired)
            {
                // The worker callbacks already post here through BeginInvoke, so this branch
                // serves only direct calls from other threads.
                BeginInvoke(new MFindInFilesOptions.OnItemFound(OnResultFound), result);
            }
            else
            {
                if (result != null)
                {
                    // Suspends layout of the form while a whole batch of rows is added.
                    SuspendLayout();
                    foreach (var s in result)
                    {
                        // The first string becomes the row text and the rest become subitems; each
                        // array needs at least four entries for the double-click handler to read
                        // column 3.
                        var lvi = new ListViewItem(s);

                        m_PendingResults.Add(lvi);
                    }

                    // Shows the running total across all batches of this search, not just this
                    // batch.
                    lblNumberItemsFound.Text = "" + m_PendingResults.Count;

                    // Virtual mode draws only VirtualListSize rows, so it has to follow the list's
                    // count or new results stay hidden.
                    lvResults.VirtualListSize = m_PendingResults.Count;

                    // Column 0 is not auto-sized here; it keeps the header-based width set in the
                    // constructor.
                    lvResults.AutoResizeColumn(1, ColumnHeaderAutoResizeStyle.ColumnContent);
                    lvResults.AutoResizeColumn(2, ColumnHeaderAutoResizeStyle.ColumnContent);
                    lvResults.AutoResizeColumn(3, ColumnHeaderAutoResizeStyle.ColumnContent);

                    ResumeLayout();

                    lvResults.Refresh();
                }
                else
                {
                    StopSearching();
                }
            }
        }

        private void txtSourceDirectory_TextChanged(object sender, EventArgs e)
        {
            CheckStartConditions();
        }

        /// <summary>
        /// Shared by the sorter and the virtual list; it is changed only on the UI thread, in the
        /// Find handler and here.
        /// </summary>
        private List<ListViewItem> m_PendingResults;
        /// <summary>
        /// Identifies the current search; it is replaced on each Find and cancelled by
        /// StopSearching.
        /// </summary>
        private CancellationTokenSource m_Token;

        /// <summary>
        /// Rows are always served through the sorter, so a displayed index is a sorted index, not
        /// an insertion index.
        /// </summary>
        private void lvResults_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            // Maps the requested display position to an item through the sorter's current order.
            var lvi = m_Sorter.GetSortedValue(e.ItemIndex);

            e.Item = lvi;
        }

        /// <summary>
        /// Reports the file path (column 3) and UUID (column 1), with the clicked item as sender.
        /// </summary>
        private void OnMouseDoubleClick(object sender, MouseEventArgs e)
        {
            var pos = e.Location;
            var item = lvResults.HitTest(pos);
            // HitTest returns info whose Item is null when the click lands outside any row.
            if (item != null && item.Item != null)
            {
                var listItem = item.Item;
                var subItems = listItem.SubItems;

                // Order is file path first, then UUID.
                string[] items = new string[2];
                items[0] = subItems[3].Text; // full file path
                items[1] = subItems[1].Text; // UUID

                var args = new MSearchResultArgs(items);

                if (ResultDoubleClicked != null)
                    ResultDoubleClicked(item.Item, args);
            }
        }

        private void OnColumnClick(object sender, ColumnClickEventArgs e)
        {
            // No sorter exists until the first search, so header clicks before that are ignored.
            if (m_Sorter == null)
            {
                return;
            }

            // Refresh is needed because the virtual list re-fetches rows only on redraw, which
            // picks up the new order.
            m_Sorter.SortOn(e.Column);
            lvResults.Refresh();
        }

        /// <summary>
        /// Wired to the search combo's TextChanged, so typing re-checks whether Find may start.
        /// </summary>
        void OnTextChanged(object sender, EventArgs e)
        {
            CheckStartConditions();
        }

        /// <summary>
        /// Gives focus to the Text checkbox only when the form is visible, since focusing a hidden
        /// control has no effect.
        /// </summary>
        public void MFindInFilesForm_Setfocus(object sender, EventArgs e)
        {
            if (Visible)
            {
                m_searchText.Focus();
            }
        }

        /// <summary>
        /// Assigned only through the write-only PluginInterface property.
        /// </summary>
        private IDialogPluginInterface m_PluginInterface;
        /// <summary>
        /// Null until the first Find; each search replaces it with a sorter over the emptied list.
        /// </summary>
        private MSearchSorter m_Sorter;

        /// <summary>
        /// Closing by the user only hides the form, so its settings and results survive to the
        /// next Show. Dispose must be called explicitly.
        /// </summary>
        private void OnClosing(object sender, FormClosingEventArgs e)
        {
            // Other close reasons, such as application shutdown, let the form close normally.
            if (e.CloseReason != CloseReason.UserClosing)
                return;
            Hide();
            // Cancelling the event keeps the form and its handle alive after Hide.
            e.Cancel = true;
        }
    }
}
