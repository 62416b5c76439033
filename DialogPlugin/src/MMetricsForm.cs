/*
 * Drives a dialog that exports reports for a source folder or a single file into a report folder.
 * Edits to the source and report boxes call CheckStartCondition, which enables Start. Start checks
 * the source, creates a fresh CancellationTokenSource and hands an options object to a background
 * thread. That thread sizes the progress bar through the plugin interface and then runs the plugin
 * export. The export's progress callbacks are marshalled back to the UI thread and filtered by the
 * token they were created with. StopExporting is the one place that clears m_Exporting, and it is
 * shared by Cancel, the end-of-export callback and the zero-dialog case.
 */
using System;
using System.Windows.Forms;

using BelraLor;
using AlnoTix;

namespace AlreRio
{
    /// <summary>
    /// Export window: checks source and report folders, runs the export on a background thread and
    /// takes progress back on the UI thread.
    /// </summary>
    public class MMetricsForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Start begins disabled, as set in InitializeComponent, and no token exists until
        /// StartExporting creates one.
        /// </summary>
        public MMetricsForm()
        {
            InitializeComponent();
            m_Token = null;
            m_PluginInterface = null;
            m_Exporting = false;
        }

        /// <summary>
        /// Write-only; it must be set before Start is pressed, because OnDoExport calls through it
        /// on the worker thread without checking it.
        /// </summary>
        public IDialogPluginInterface PluginInterface
        {
            set { m_PluginInterface = value; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.m_SourceDir = new System.Windows.Forms.TextBox();
            this.m_SourceBrowser = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.m_DestLocation = new System.Windows.Forms.TextBox();
            this.m_DestBrowser = new System.Windows.Forms.Button();
            this.m_Cancel = new System.Windows.Forms.Button();
            this.m_OK = new System.Windows.Forms.Button();
            this.m_ProgressBar = new System.Windows.Forms.ProgressBar();
            this.m_ProgressLabel = new System.Windows.Forms.Label();
            this.m_Flags = new System.Windows.Forms.CheckBox();
            this.m_Tags = new System.Windows.Forms.CheckBox();
            this.m_Persuasion = new System.Windows.Forms.CheckBox();
            this.m_Metrics = new System.Windows.Forms.CheckBox();
            this.m_CheckSourceDirectory = new System.Windows.Forms.RadioButton();
            this.m_CheckSourceFile = new System.Windows.Forms.RadioButton();
            this.m_SourceFileBrowser = new System.Windows.Forms.Button();
            this.m_SourceFile = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_SourceDir
            // 
            this.m_SourceDir.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_SourceDir.Location = new System.Drawing.Point(92, 22);
            this.m_SourceDir.Name = "m_SourceDir";
            this.m_SourceDir.Size = new System.Drawing.Size(696, 20);
            this.m_SourceDir.TabIndex = 1;
            this.m_SourceDir.TextChanged += new System.EventHandler(this.m_SourceDir_TextChanged);
            // 
            // m_SourceBrowser
            // 
            this.m_SourceBrowser.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_SourceBrowser.Location = new System.Drawing.Point(791, 20);
            this.m_SourceBrowser.Name = "m_SourceBrowser";
            this.m_SourceBrowser.Size = new System.Drawing.Size(27, 23);
            this.m_SourceBrowser.TabIndex = 2;
            this.m_SourceBrowser.Text = "...";
            this.m_SourceBrowser.UseVisualStyleBackColor = true;
            this.m_SourceBrowser.Click += new System.EventHandler(this.m_SourceBrowser_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 89);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(86, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Report Location:";
            // 
            // m_DestLocation
            // 
            this.m_DestLocation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_DestLocation.Location = new System.Drawing.Point(104, 86);
            this.m_DestLocation.Name = "m_DestLocation";
            this.m_DestLocation.Size = new System.Drawing.Size(696, 20);
            this.m_DestLocation.TabIndex = 4;
            this.m_DestLocation.TextChanged += new System.EventHandler(this.m_DestLocation_TextChanged);
            // 
            // m_DestBrowser
            // 
            this.m_DestBrowser.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_DestBrowser.Location = new System.Drawing.Point(803, 84);
            this.m_DestBrowser.Name = "m_DestBrowser";
            this.m_DestBrowser.Size = new System.Drawing.Size(27, 23);
            this.m_DestBrowser.TabIndex = 5;
            this.m_DestBrowser.Text = "...";
            this.m_DestBrowser.UseVisualStyleBackColor = true;
            this.m_DestBrowser.Click += new System.EventHandler(this.m_DestBrowser_Click);
            // 
            // m_Cancel
            // 
            this.m_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_Cancel.Location = new System.Drawing.Point(758, 281);
            this.m_Cancel.Name = "m_Cancel";
            this.m_Cancel.Size = new System.Drawing.Size(75, 23);
            this.m_Cancel.TabIndex = 6;
            this.m_Cancel.Text = "Cancel";
            this.m_Cancel.UseVisualStyleBackColor = true;
            this.m_Cancel.Click += new System.EventHandler(this.m_Cancel_Click);
            // 
            // m_OK
            // 
            this.m_OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_OK.Enabled = false;
            this.m_OK.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_OK.Location = new System.Drawing.Point(677, 281);
            this.m_OK.Name = "m_OK";
            this.m_OK.Size = new System.Drawing.Size(75, 23);
            this.m_OK.TabIndex = 7;
            this.m_OK.Text = "Start";
            this.m_OK.UseVisualStyleBackColor = true;
            this.m_OK.Click += new System.EventHandler(this.m_OK_Click);
            // 
            // m_ProgressBar
            // 
            this.m_ProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ProgressBar.Location = new System.Drawing.Point(12, 252);
            this.m_ProgressBar.Name = "m_ProgressBar";
            this.m_ProgressBar.Size = new System.Drawing.Size(818, 23);
            this.m_ProgressBar.TabIndex = 8;
            // 
            // m_ProgressLabel
            // 
            this.m_ProgressLabel.AutoSize = true;
            this.m_ProgressLabel.Location = new System.Drawing.Point(12, 217);
            this.m_ProgressLabel.Name = "m_ProgressLabel";
            this.m_ProgressLabel.Size = new System.Drawing.Size(0, 13);
            this.m_ProgressLabel.TabIndex = 9;
            // 
            // m_Flags
            // 
            this.m_Flags.AutoSize = true;
            this.m_Flags.Checked = true;
            this.m_Flags.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_Flags.Location = new System.Drawing.Point(15, 116);
            this.m_Flags.Name = "m_Flags";
            this.m_Flags.Size = new System.Drawing.Size(51, 17);
            this.m_Flags.TabIndex = 10;
            this.m_Flags.Text = "Flags";
            this.m_Flags.UseVisualStyleBackColor = true;
            // 
            // m_Tags
            // 
            this.m_Tags.AutoSize = true;
            this.m_Tags.Checked = true;
            this.m_Tags.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_Tags.Location = new System.Drawing.Point(15, 140);
            this.m_Tags.Name = "m_Tags";
            this.m_Tags.Size = new System.Drawing.Size(50, 17);
            this.m_Tags.TabIndex = 11;
            this.m_Tags.Text = "Tags";
            this.m_Tags.UseVisualStyleBackColor = true;
            // 
            // m_Persuasion
            // 
            this.m_Persuasion.AutoSize = true;
            this.m_Persuasion.Checked = true;
            this.m_Persuasion.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_Persuasion.Location = new System.Drawing.Point(15, 164);
            this.m_Persuasion.Name = "m_Persuasion";
            this.m_Persuasion.Size = new System.Drawing.Size(125, 17);
            this.m_Persuasion.TabIndex = 12;
            this.m_Persuasion.Text = "Persuasion node info";
            this.m_Persuasion.UseVisualStyleBackColor = true;
            // 
            // m_Metrics
            // 
            this.m_Metrics.AutoSize = true;
            this.m_Metrics.Checked = true;
            this.m_Metrics.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_Metrics.Location = new System.Drawing.Point(15, 188);
            this.m_Metrics.Name = "m_Metrics";
            this.m_Metrics.Size = new System.Drawing.Size(60, 17);
            this.m_Metrics.TabIndex = 13;
            this.m_Metrics.Text = "Metrics";
            this.m_Metrics.UseVisualStyleBackColor = true;
            // 
            // m_CheckSourceDirectory
            // 
            this.m_CheckSourceDirectory.AutoSize = true;
            this.m_CheckSourceDirectory.Checked = true;
            this.m_CheckSourceDirectory.Location = new System.Drawing.Point(6, 24);
            this.m_CheckSourceDirectory.Name = "m_CheckSourceDirectory";
            this.m_CheckSourceDirectory.Size = new System.Drawing.Size(67, 17);
            this.m_CheckSourceDirectory.TabIndex = 14;
            this.m_CheckSourceDirectory.TabStop = true;
            this.m_CheckSourceDirectory.Text = "Directory";
            this.m_CheckSourceDirectory.UseVisualStyleBackColor = true;
            this.m_CheckSourceDirectory.CheckedChanged += new System.EventHandler(this.OnCheckSourceDirCheckedChanged);
            // 
            // m_CheckSourceFile
            // 
            this.m_CheckSourceFile.AutoSize = true;
            this.m_CheckSourceFile.Location = new System.Drawing.Point(6, 47);
            this.m_CheckSourceFile.Name = "m_CheckSourceFile";
            this.m_CheckSourceFile.Size = new System.Drawing.Size(41, 17);
            this.m_CheckSourceFile.TabIndex = 15;
            this.m_CheckSourceFile.Text = "File";
            this.m_CheckSourceFile.UseVisualStyleBackColor = true;
            this.m_CheckSourceFile.CheckedChanged += new System.EventHandler(this.OnCheckSourceFileCheckedChanged);
            // 
            // m_SourceFileBrowser
            // 
            this.m_SourceFileBrowser.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_SourceFileBrowser.Enabled = false;
            this.m_SourceFileBrowser.Location = new System.Drawing.Point(791, 46);
            this.m_SourceFileBrowser.Name = "m_SourceFileBrowser";
            this.m_SourceFileBrowser.Size = new System.Drawing.Size(27, 23);
            this.m_SourceFileBrowser.TabIndex = 17;
            this.m_SourceFileBrowser.Text = "...";
            this.m_SourceFileBrowser.UseVisualStyleBackColor = true;
            this.m_SourceFileBrowser.Click += new System.EventHandler(this.m_SourceFileBrowser_Click);
            // 
            // m_SourceFile
            // 
            this.m_SourceFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_SourceFile.Enabled = false;
            this.m_SourceFile.Location = new System.Drawing.Point(92, 48);
            this.m_SourceFile.Name = "m_SourceFile";
            this.m_SourceFile.Size = new System.Drawing.Size(696, 20);
            this.m_SourceFile.TabIndex = 16;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_SourceFileBrowser);
            this.groupBox1.Controls.Add(this.m_SourceBrowser);
            this.groupBox1.Controls.Add(this.m_CheckSourceDirectory);
            this.groupBox1.Controls.Add(this.m_SourceFile);
            this.groupBox1.Controls.Add(this.m_SourceDir);
            this.groupBox1.Controls.Add(this.m_CheckSourceFile);
            this.groupBox1.Location = new System.Drawing.Point(12, 2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(821, 76);
            this.groupBox1.TabIndex = 17;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Source";
            // 
            // MMetricsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(837, 307);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.m_Metrics);
            this.Controls.Add(this.m_Persuasion);
            this.Controls.Add(this.m_Tags);
            this.Controls.Add(this.m_Flags);
            this.Controls.Add(this.m_ProgressLabel);
            this.Controls.Add(this.m_ProgressBar);
            this.Controls.Add(this.m_OK);
            this.Controls.Add(this.m_Cancel);
            this.Controls.Add(this.m_DestBrowser);
            this.Controls.Add(this.m_DestLocation);
            this.Controls.Add(this.label2);
            this.Name = "MMetricsForm";
            this.Text = "Export Metrics";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void m_OK_Click(object sender, EventArgs e)
        {
            // With no report type chosen there is nothing to export, so the form goes straight to
            // its finished state.
            if (!m_Flags.Checked && !m_Tags.Checked && !m_Persuasion.Checked && !m_Metrics.Checked)
            {
                StopExporting();
                return;
            }

            // Start exporting
            StartExporting();
        }

        private void m_Cancel_Click(object sender, EventArgs e)
        {
            // Cancel export
            if (m_Exporting)
            {
                // While an export runs, Cancel only stops it and leaves the window open; a second
                // press then closes the window.
                StopExporting();
                return;
            }

            // Close
            Close();
        }

        /// <summary>
        /// Called from the UI thread only; cancels the running export, resets the form and
        /// re-evaluates whether Start may be enabled.
        /// </summary>
        private void StopExporting()
        {
            m_ProgressLabel.Text = "Done.";
            // Fills the bar so cancelled and finished exports look the same.
            m_ProgressBar.Value = m_ProgressBar.Maximum;
            // With no export started, m_Token is null and only the UI reset runs.
            if (m_Token != null)
            {
                // Cancel signals the token that was passed to the plugin in the options; the form
                // does not wait for the worker thread to end.
                m_Token.Cancel();
                if (m_Token != null)
                    m_Token.Dispose();
                // Cleared so a later Done callback skips the "couldn't write" message, which needs
                // a live token.
                m_Token = null;
            }

            // Done
            m_Exporting = false;
            // Must follow clearing m_Exporting, since CheckStartCondition does nothing while an
            // export is flagged as running.
            CheckStartCondition();
        }

        private void StartExporting()
        {
            string source_dir = m_SourceDir.Text;
            // In directory mode the file name stays empty and source_dir is the folder box text as
            // typed.
            string source_file = "";
            if (m_CheckSourceFile.Checked)
            {
                try
                {
                    // In file mode the file path is split into folder and name; both go to the
                    // export options, and a path these calls reject aborts the export.
                    source_dir = Path.GetDirectoryName(m_SourceFile.Text);
                    source_file = Path.GetFileName(m_SourceFile.Text);
                }
                catch (Exception)
                {
                    MessageBox.Show(null, "Invalid file name", "Error while exporting");
                    return;
                }
            }


            // Names the folder in directory mode (file name empty) and the file in file mode, so
            // either existence check may pass.
            string pattern = Path.Combine(source_dir, source_file);
            if (!BelraLor.IO.Directory.Exists(pattern) && !BelraLor.IO.File.Exists(pattern))
            {
                MessageBox.Show(null, "Source path does not exist.", "Error while exporting");
                return;
            }

            // Set before anything else so that CheckStartCondition, fired by later edits, cannot
            // re-enable Start during the export.
            m_Exporting = true;

            m_Token = new System.Threading.CancellationTokenSource();
            // The progress lambda captures this local, so each callback carries the token of the
            // export that produced it. Example: start export A, cancel it, then start export B.
            // A's late callbacks carry A's token, which differs from m_Token (B's), so
            // OnExportProgress drops them.
            System.Threading.CancellationTokenSource token = m_Token;

            // Update UI
            m_ProgressLabel.Text = "Preparing...";
            if (m_Persuasion.Checked)
                m_ProgressLabel.Text += " This will take a few minutes.";
            m_ProgressBar.Value = 0;
            // Start stays disabled until StopExporting runs CheckStartCondition again.
            m_OK.Enabled = false;

            // The plugin receives the token and a callback; it reports through the callback, which
            // lands in OnExportProgress.
            MMetricsOptions o = new MMetricsOptions(
                    source_dir,
                    source_file,
                    m_DestLocation.Text,
                    m_Flags.Checked,
                    m_Tags.Checked,
                    m_Persuasion.Checked,
                    m_Metrics.Checked,
                    m_Token,
                    (c, n) => OnExportProgress(token, c, n));

            // Background thread so an open export does not keep the process alive after the window
            // closes.
            System.Threading.Thread t = new System.Threading.Thread(OnDoExport);
            t.IsBackground = true;
            t.Start(o);
        }

        /// <summary>
        /// Runs on the worker thread; the progress bar maximum must be set before the export starts
        /// reporting counts against it.
        /// </summary>
        private void OnDoExport(object o)
        {
            // Dialogs are counted in the source folder first; in file mode SourceDir is the
            // selected file's folder, so the count is taken for that folder.
            int numberOfDialogs = m_PluginInterface.GetNumberOfDialogsInDir(((MMetricsOptions)o).SourceDir, true);
            if (numberOfDialogs != 0)
            {
                // Invoke waits, unlike BeginInvoke, so the maximum is in place before
                // ExportDialogMetrics reports its first count. Example: 40 dialogs give a bar of
                // 0..40, so a count of 12 fills it about 30%.
                if (InvokeRequired)
                    m_ProgressBar.Invoke(new UpdateProgressItemsHandler(UpdateProgressItems), numberOfDialogs);
                else
                    m_ProgressBar.Maximum = numberOfDialogs;

                // The export runs on this thread until it returns; its progress and its final
                // callback with a null name come back through the lambda built in StartExporting.
                m_PluginInterface.ExportDialogMetrics(o as MMetricsOptions);
            }
            else
            {
                // No dialogs found: nothing will report progress, so the form is reset here.
                if (InvokeRequired)
                    this.Invoke(new Action(() => { if (((MMetricsOptions)o).Token == m_Token) StopExporting(); }));
                else
                    StopExporting();
            }
        }

        private delegate void UpdateProgressItemsHandler(int maximum);
        /// <summary>
        /// Progress callback from the export. A non-null name is one item done with its running
        /// count; null with a count marks the end.
        /// </summary>
        private void OnProgress(string current, int count)
        {
            if(InvokeRequired)
            {
                // Let UI thread handle the progress
                MMetricsOptions.OnProgress op = new MMetricsOptions.OnProgress(OnProgress);
                // BeginInvoke does not wait, so the worker is never blocked on the UI thread.
                this.BeginInvoke(op, current, count);
                return;
            }

            if (current != null)
            {
                // New progress
                m_ProgressLabel.Text = "Exporting " + current;
                // ProgressBar throws when a value falls outside Minimum..Maximum, so count must
                // stay within the dialog count set in OnDoExport.
                m_ProgressBar.Value = count;
                return;
            }

            // Done
            if (count == 0 && (m_Token != null && !m_Token.IsCancellationRequested))
            {
                // Shown only when the end signal carries count zero and the export is still live.
                // After a stop, m_Token is null, so no message appears.
                MessageBox.Show(this, "Couldn't write output files!");
            }
            // Every end signal, whether success or failure, resets the form here.
            StopExporting();
        }

        /// <summary>
        /// Passes progress on to OnProgress on the UI thread, only while the given token is the
        /// current export's token.
        /// </summary>
        private void OnExportProgress(System.Threading.CancellationTokenSource token, string current, int count)
        {
            if (InvokeRequired)
            {
                // The same call is queued on the UI thread, where m_Token is read and written only
                // by the UI thread's handlers.
                this.BeginInvoke(new Action<System.Threading.CancellationTokenSource, string, int>(OnExportProgress), token, current, count);
                return;
            }

            // Callbacks from an export that has since been stopped are dropped.
            if (token != m_Token)
                return;
            OnProgress(current, count);
        }

        private void m_SourceDir_TextChanged(object sender, EventArgs e)
        {
            CheckStartCondition();
        }

        /// <summary>
        /// Start needs an existing source folder and an existing report folder; it checks
        /// m_SourceDir even in file mode.
        /// </summary>
        private void CheckStartCondition()
        {
            // While an export runs, Start stays disabled whatever the text boxes hold.
            if (m_Exporting)
                return;

            // Example: the source folder exists but the report box is empty, so Start stays
            // disabled. Browsing to a source folder also fills the empty report box, and both
            // TextChanged events then enable Start.
            if (Path.CheckIsPathValid(m_SourceDir.Text)
                && BelraLor.IO.Directory.Exists(m_SourceDir.Text)
                && Path.CheckIsPathValid(m_DestLocation.Text)
                && BelraLor.IO.Directory.Exists(m_DestLocation.Text)
                )
                m_OK.Enabled = true;
            else
                m_OK.Enabled = false;
        }

        private void UpdateProgressItems(int maximum)
        {
            // Runs on the UI thread through Invoke from OnDoExport.
            m_ProgressBar.Maximum = maximum;
        }

        private void m_DestLocation_TextChanged(object sender, EventArgs e)
        {
            CheckStartCondition();
        }

        private void m_SourceBrowser_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            if (BelraLor.IO.Directory.Exists(m_SourceDir.Text))
                dialog.SelectedPath = m_SourceDir.Text;
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                // Setting Text fires TextChanged, which reruns CheckStartCondition.
                m_SourceDir.Text = dialog.SelectedPath;
                // An empty report location defaults to the chosen source folder.
                if (string.IsNullOrEmpty(m_DestLocation.Text))
                    m_DestLocation.Text = dialog.SelectedPath;
            }
        }

        private void m_DestBrowser_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            // The current report folder is preselected only when it exists.
            if (BelraLor.IO.Directory.Exists(m_DestLocation.Text))
                dialog.SelectedPath = m_DestLocation.Text;
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                m_DestLocation.Text = dialog.SelectedPath;
            }
        }

        private void OnCheckSourceDirCheckedChanged(object sender, EventArgs e)
        {
            // Both radio buttons sit in groupBox1, so checking one unchecks the other and both
            // handlers run, swapping which source inputs can be edited.
            m_SourceDir.Enabled = m_CheckSourceDirectory.Checked;
            m_SourceBrowser.Enabled = m_CheckSourceDirectory.Checked;

        }

        private void OnCheckSourceFileCheckedChanged(object sender, EventArgs e)
        {
            m_SourceFile.Enabled = m_CheckSourceFile.Checked;
            m_SourceFileBrowser.Enabled = m_CheckSourceFile.Checked;
        }

        private void m_SourceFileBrowser_Click(object sender, EventArgs e)
        {
            BelraLor.IO.OpenFileDialog dialog = new BelraLor.IO.OpenFileDialog();
            // The current file is preselected only when it exists.
            if (BelraLor.IO.File.Exists(m_SourceFile.Text))
                dialog.FileName = m_SourceFile.Text;
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                m_SourceFile.Text = dialog.FileName;
                // Unlike the folder browser, this defaults the report location to the selected
                // file's containing folder.
                if (string.IsNullOrEmpty(m_DestLocation.Text))
                    m_DestLocation.Text = Path.GetDirectoryName(m_SourceFile.Text);
            }
        }

        private System.Windows.Forms.TextBox m_SourceDir;
        private System.Windows.Forms.Button m_SourceBrowser;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox m_DestLocation;
        private System.Windows.Forms.Button m_DestBrowser;
        private System.Windows.Forms.Button m_Cancel;
        private System.Windows.Forms.Button m_OK;
        private System.Windows.Forms.ProgressBar m_ProgressBar;
        private System.Windows.Forms.Label m_ProgressLabel;
        private System.Windows.Forms.CheckBox m_Flags;
        private System.Windows.Forms.CheckBox m_Tags;
        private System.Windows.Forms.CheckBox m_Persuasion;
        private System.Windows.Forms.CheckBox m_Metrics;
        private System.Windows.Forms.RadioButton m_CheckSourceDirectory;
        private System.Windows.Forms.RadioButton m_CheckSourceFile;
        private System.Windows.Forms.Button m_SourceFileBrowser;
        private System.Windows.Forms.TextBox m_SourceFile;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.ComponentModel.Container components;

        /// <summary>
        /// Null until PluginInterface is set.
        /// </summary>
        IDialogPluginInterface m_PluginInterface;
        /// <summary>
        /// Token of the running export, or null when none runs; each progress callback's captured
        /// token is compared against it.
        /// </summary>
        System.Threading.CancellationTokenSource m_Token;
        /// <summary>
        /// True from a validated Start until StopExporting; it blocks CheckStartCondition and
        /// decides whether Cancel stops an export or closes the window.
        /// </summary>
        bool m_Exporting;
    }
}
