/*
 * Lets the user pick a dialog folder, choose a structure check and/or a UUID check, and run the
 * scan on a background thread through the plugin interface. Clicking Validate resets both result
 * lists, builds a new cancellation token and three callbacks, and starts a worker that sets the
 * progress range and hands the options to the plugin. The callbacks post batches of string arrays
 * back to the UI thread. There they are appended to two pending lists, which two virtual-mode list
 * views read through sorters. A null batch or a null progress path ends the run through
 * StopSearching, and double-clicking a row raises ResultDoubleClicked.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Threading;
using BelraLor;

namespace AlreRio
{
    public class MValidateDialogsForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Backing store for the structure result list. Its view is in virtual mode, so it holds no
        /// items of its own and reads rows from this list through m_InvalidStructureSorter.
        /// </summary>
        public List<ListViewItem> m_PendingResultsInvalidStructure;
        /// <summary>
        /// Set through PluginInterface and called from the worker thread, so a scan needs it set
        /// before Validate is clicked.
        /// </summary>
        private IDialogPluginInterface m_PluginInterface = null;
        /// <summary>
        /// True from the Validate click until StopSearching. While it is true, CheckStartConditions
        /// keeps Validate disabled and Cancel has an effect.
        /// </summary>
        private bool m_Searching;
        /// <summary>
        /// Replaced on every Validate click. The posted callbacks compare their captured token
        /// against this field, so they can tell whether they belong to the latest run.
        /// </summary>
        private CancellationTokenSource m_Token;
        protected CustomListView m_ResultListViewInvalidStructure;
        /// <summary>
        /// Backing store for the duplicate-UUID list. Each row's sub-items follow the four column
        /// order set in the constructor.
        /// </summary>
        private List<ListViewItem> m_PendingResultsDoubleUUID;
        protected CustomListView m_ResultListViewDoubleUUID;
        /// <summary>
        /// Built anew in OnValidateClicked before virtual mode is switched on, so the
        /// RetrieveVirtualItem handlers only run once a sorter exists.
        /// </summary>
        private MSearchSorter m_DoubleUUIDSorter;
        private MSearchSorter m_InvalidStructureSorter;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox m_SourceDirectory;
        private System.Windows.Forms.CheckBox m_CheckStructure;
        private System.Windows.Forms.CheckBox m_CheckUUID;
        private System.Windows.Forms.CheckBox m_FixUUID;
        private System.Windows.Forms.Label m_ProgressText;
        private System.Windows.Forms.ProgressBar m_ProgressBar;
        private System.Windows.Forms.Button m_Validate;
        private System.Windows.Forms.Button m_Cancel;
        private System.Windows.Forms.Button m_OK;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label m_InvalidStructureCount;
        private System.Windows.Forms.Button m_ChangeSourceDirectory;
        private System.Windows.Forms.Panel m_InvalidStructureResultPanel;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label m_DoubleNodeUUIDCount;
        private System.Windows.Forms.Panel m_DoubleUUIDResultPanel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel2;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Raised by both list views on a double-click over a row. The sender is the clicked
        /// ListViewItem, and the arguments carry a two-entry string array.
        /// </summary>
        public event EventHandler ResultDoubleClicked;

        /// <summary>
        /// Write-only. Setting null stores null and leaves the folder text unchanged.
        /// </summary>
        public IDialogPluginInterface PluginInterface
        {
            set
            {
                m_PluginInterface = value;


                if (value != null)
                {
                    // The plugin's default dialog folder prefills the path. Through TextChanged,
                    // this also re-evaluates whether Validate can start.
                    m_SourceDirectory.Text = value.GetDefaultDialogDirectory();
                }
            }
        }

        /// <summary>
        /// Builds the designer controls, creates both result list views in code inside their
        /// panels, and wires their events. Any failure releases the form and rethrows.
        /// </summary>
        public MValidateDialogsForm()
        {
            try
            {

                InitializeComponent();

                m_Searching = false;

                m_PendingResultsInvalidStructure = new List<ListViewItem>();
                m_PendingResultsDoubleUUID = new List<ListViewItem>();

                // This runs before the result lists exist. CheckStartConditions must not touch
                // them.
                CheckStartConditions();

                m_ResultListViewInvalidStructure = new CustomListView();
                m_ResultListViewInvalidStructure.RetrieveVirtualItem += new RetrieveVirtualItemEventHandler(
                    OnResultListViewInvalidStructureRetrieveVirtualItem);
                m_InvalidStructureResultPanel.Controls.Add(m_ResultListViewInvalidStructure);
                m_ResultListViewInvalidStructure.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
                    | AnchorStyles.Left)
                    | AnchorStyles.Right;
                // Only one column is shown. A result array passed to ListViewItem becomes the item
                // text plus sub-items, and only the first entry is visible here.
                m_ResultListViewInvalidStructure.Columns.Add("Dialog path");
                m_ResultListViewInvalidStructure.Dock = DockStyle.Fill;
                m_ResultListViewInvalidStructure.UseCompatibleStateImageBehavior = false;
                m_ResultListViewInvalidStructure.AllowColumnReorder = false;
                m_ResultListViewInvalidStructure.MouseDoubleClick += new MouseEventHandler(
                    OnInvalidStructureMouseDoubleClicked);
                m_ResultListViewInvalidStructure.ColumnClick += new ColumnClickEventHandler(
                    OnInvalidStructureColumnClicked);

                m_ResultListViewDoubleUUID = new CustomListView();
                m_ResultListViewDoubleUUID.RetrieveVirtualItem += new RetrieveVirtualItemEventHandler(
                    OnResultListViewDoubleUUIDRetrieveVirtualItem);
                m_DoubleUUIDResultPanel.Controls.Add(m_ResultListViewDoubleUUID);
                m_ResultListViewDoubleUUID.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
                    | AnchorStyles.Left)
                    | AnchorStyles.Right;
                // The four columns match the position of each entry in a duplicate-UUID result
                // array. The double-click handler reads index 0 as the path and index 2 as the
                // node UUID.
                m_ResultListViewDoubleUUID.Columns.Add("Dialog path");
                m_ResultListViewDoubleUUID.Columns.Add("Logical Name");
                m_ResultListViewDoubleUUID.Columns.Add("Node UUID");
                m_ResultListViewDoubleUUID.Columns.Add("New UUID");
                m_ResultListViewDoubleUUID.Dock = DockStyle.Fill;
                m_ResultListViewDoubleUUID.AllowColumnReorder = false;
                m_ResultListViewDoubleUUID.UseCompatibleStateImageBehavior = false;
                m_ResultListViewDoubleUUID.MouseDoubleClick += new MouseEventHandler(
                    OnDoubleUUIDMouseDoubleClicked);
                m_ResultListViewDoubleUUID.ColumnClick += new ColumnClickEventHandler(OnDoubleUUIDColumnClicked);

                // The headers are sized to their text now, because no rows exist yet to size
                // against.
                m_ResultListViewDoubleUUID.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
            }
            catch
            {
                // A failure during construction releases the partly built form, then rethrows the
                // original exception.
                Dispose();
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
        }

        /// <summary>
        /// Lets derived forms raise ResultDoubleClicked. The sender is passed through unchanged.
        /// </summary>
        protected void raise_ResultDoubleClicked(object sender, EventArgs e)
        {
            // The delegate is copied to a local so a handler removed between the check and the
            // call can't cause a null call.
            EventHandler nullEvent = this.ResultDoubleClicked;
            if (nullEvent != null)
            {
                nullEvent(sender, e);
            }
        }

        /// <summary>
        /// Disposes the designer container only on an explicit dispose. The base call then disposes
        /// the child controls, including both list views added to the panels.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. It also wires the text box, both check boxes, the three buttons and
        /// FormClosing to their handlers. The fix box starts disabled, OK is the accept button, and
        /// the form stays on top.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.m_SourceDirectory = new System.Windows.Forms.TextBox();
            this.m_CheckStructure = new System.Windows.Forms.CheckBox();
            this.m_CheckUUID = new System.Windows.Forms.CheckBox();
            this.m_FixUUID = new System.Windows.Forms.CheckBox();
            this.m_ProgressText = new System.Windows.Forms.Label();
            this.m_ProgressBar = new System.Windows.Forms.ProgressBar();
            this.m_Validate = new System.Windows.Forms.Button();
            this.m_Cancel = new System.Windows.Forms.Button();
            this.m_OK = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.m_InvalidStructureCount = new System.Windows.Forms.Label();
            this.m_ChangeSourceDirectory = new System.Windows.Forms.Button();
            this.m_InvalidStructureResultPanel = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.m_DoubleNodeUUIDCount = new System.Windows.Forms.Label();
            this.m_DoubleUUIDResultPanel = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(86, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Source Directory";
            // 
            // m_SourceDirectory
            // 
            this.m_SourceDirectory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.m_SourceDirectory.Location = new System.Drawing.Point(175, 13);
            this.m_SourceDirectory.Name = "m_SourceDirectory";
            this.m_SourceDirectory.Size = new System.Drawing.Size(705, 20);
            this.m_SourceDirectory.TabIndex = 1;
            this.m_SourceDirectory.TextChanged += new System.EventHandler(this.OnSourceDirectoryTextChanged);
            // 
            // m_CheckStructure
            // 
            this.m_CheckStructure.AutoSize = true;
            this.m_CheckStructure.Location = new System.Drawing.Point(16, 42);
            this.m_CheckStructure.Name = "m_CheckStructure";
            this.m_CheckStructure.Size = new System.Drawing.Size(69, 17);
            this.m_CheckStructure.TabIndex = 2;
            this.m_CheckStructure.Text = "Structure";
            this.m_CheckStructure.UseVisualStyleBackColor = true;
            this.m_CheckStructure.CheckedChanged += new System.EventHandler(this.OnCheckStructureCheckedChanged);
            // 
            // m_CheckUUID
            // 
            this.m_CheckUUID.AutoSize = true;
            this.m_CheckUUID.Location = new System.Drawing.Point(16, 65);
            this.m_CheckUUID.Name = "m_CheckUUID";
            this.m_CheckUUID.Size = new System.Drawing.Size(139, 17);
            this.m_CheckUUID.TabIndex = 3;
            this.m_CheckUUID.Text = "Dialog and node UUIDs";
            this.m_CheckUUID.UseVisualStyleBackColor = true;
            this.m_CheckUUID.CheckedChanged += new System.EventHandler(this.OnCheckUUIDSCheckedChanged);
            // 
            // m_FixUUID
            // 
            this.m_FixUUID.AutoSize = true;
            this.m_FixUUID.Enabled = false;
            this.m_FixUUID.Location = new System.Drawing.Point(51, 88);
            this.m_FixUUID.Name = "m_FixUUID";
            this.m_FixUUID.Size = new System.Drawing.Size(104, 17);
            this.m_FixUUID.TabIndex = 4;
            this.m_FixUUID.Text = "Fix double UUID";
            this.m_FixUUID.UseVisualStyleBackColor = true;
            // 
            // m_ProgressText
            // 
            this.m_ProgressText.AutoSize = true;
            this.m_ProgressText.Location = new System.Drawing.Point(16, 168);
            this.m_ProgressText.Name = "m_ProgressText";
            this.m_ProgressText.Size = new System.Drawing.Size(0, 13);
            this.m_ProgressText.TabIndex = 5;
            // 
            // m_ProgressBar
            // 
            this.m_ProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ProgressBar.Location = new System.Drawing.Point(16, 185);
            this.m_ProgressBar.Name = "m_ProgressBar";
            this.m_ProgressBar.Size = new System.Drawing.Size(1242, 23);
            this.m_ProgressBar.TabIndex = 6;
            // 
            // m_Validate
            // 
            this.m_Validate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_Validate.Location = new System.Drawing.Point(1102, 214);
            this.m_Validate.Name = "m_Validate";
            this.m_Validate.Size = new System.Drawing.Size(75, 23);
            this.m_Validate.TabIndex = 7;
            this.m_Validate.Text = "Validate";
            this.m_Validate.UseVisualStyleBackColor = true;
            this.m_Validate.Click += new System.EventHandler(this.OnValidateClicked);
            // 
            // m_Cancel
            // 
            this.m_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_Cancel.Location = new System.Drawing.Point(1183, 214);
            this.m_Cancel.Name = "m_Cancel";
            this.m_Cancel.Size = new System.Drawing.Size(75, 23);
            this.m_Cancel.TabIndex = 8;
            this.m_Cancel.Text = "Cancel";
            this.m_Cancel.UseVisualStyleBackColor = true;
            this.m_Cancel.Click += new System.EventHandler(this.OnCancelClicked);
            // 
            // m_OK
            // 
            this.m_OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_OK.Location = new System.Drawing.Point(1183, 728);
            this.m_OK.Name = "m_OK";
            this.m_OK.Size = new System.Drawing.Size(75, 23);
            this.m_OK.TabIndex = 9;
            this.m_OK.Text = "OK";
            this.m_OK.UseVisualStyleBackColor = true;
            this.m_OK.Click += new System.EventHandler(this.OnOkClick);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(141, 13);
            this.label2.TabIndex = 10;
            this.label2.Text = "Dialogs with invalid structure";
            // 
            // m_InvalidStructureCount
            // 
            this.m_InvalidStructureCount.AutoSize = true;
            this.m_InvalidStructureCount.Location = new System.Drawing.Point(151, 0);
            this.m_InvalidStructureCount.Name = "m_InvalidStructureCount";
            this.m_InvalidStructureCount.Size = new System.Drawing.Size(13, 13);
            this.m_InvalidStructureCount.TabIndex = 11;
            this.m_InvalidStructureCount.Text = "0";
            // 
            // m_ChangeSourceDirectory
            // 
            this.m_ChangeSourceDirectory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ChangeSourceDirectory.Location = new System.Drawing.Point(886, 13);
            this.m_ChangeSourceDirectory.Name = "m_ChangeSourceDirectory";
            this.m_ChangeSourceDirectory.Size = new System.Drawing.Size(27, 20);
            this.m_ChangeSourceDirectory.TabIndex = 12;
            this.m_ChangeSourceDirectory.Text = "...";
            this.m_ChangeSourceDirectory.UseVisualStyleBackColor = true;
            this.m_ChangeSourceDirectory.Click += new System.EventHandler(this.OnChangeSourceDirectoryClicked);
            // 
            // m_InvalidStructureResultPanel
            // 
            this.m_InvalidStructureResultPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.m_InvalidStructureResultPanel.Location = new System.Drawing.Point(3, 16);
            this.m_InvalidStructureResultPanel.Name = "m_InvalidStructureResultPanel";
            this.m_InvalidStructureResultPanel.Size = new System.Drawing.Size(1252, 210);
            this.m_InvalidStructureResultPanel.TabIndex = 13;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(165, 13);
            this.label4.TabIndex = 15;
            this.label4.Text = "Nodes with already existing UUID";
            // 
            // m_DoubleNodeUUIDCount
            // 
            this.m_DoubleNodeUUIDCount.AutoSize = true;
            this.m_DoubleNodeUUIDCount.Location = new System.Drawing.Point(175, 0);
            this.m_DoubleNodeUUIDCount.Name = "m_DoubleNodeUUIDCount";
            this.m_DoubleNodeUUIDCount.Size = new System.Drawing.Size(13, 13);
            this.m_DoubleNodeUUIDCount.TabIndex = 16;
            this.m_DoubleNodeUUIDCount.Text = "0";
            // 
            // m_DoubleUUIDResultPanel
            // 
            this.m_DoubleUUIDResultPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.m_DoubleUUIDResultPanel.Location = new System.Drawing.Point(3, 19);
            this.m_DoubleUUIDResultPanel.Name = "m_DoubleUUIDResultPanel";
            this.m_DoubleUUIDResultPanel.Size = new System.Drawing.Size(1252, 207);
            this.m_DoubleUUIDResultPanel.TabIndex = 17;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.panel3, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 248);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1264, 470);
            this.tableLayoutPanel1.TabIndex = 18;
            // 
            // panel3
            // 
            this.panel3.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.panel3.Controls.Add(this.label4);
            this.panel3.Controls.Add(this.m_DoubleUUIDResultPanel);
            this.panel3.Controls.Add(this.m_DoubleNodeUUIDCount);
            this.panel3.Location = new System.Drawing.Point(3, 238);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(1258, 229);
            this.panel3.TabIndex = 1;
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this.m_InvalidStructureCount);
            this.panel2.Controls.Add(this.m_InvalidStructureResultPanel);
            this.panel2.Location = new System.Drawing.Point(3, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1258, 229);
            this.panel2.TabIndex = 0;
            // 
            // MValidateDialogsForm
            // 
            this.AcceptButton = this.m_OK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1270, 763);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.m_ChangeSourceDirectory);
            this.Controls.Add(this.m_OK);
            this.Controls.Add(this.m_Cancel);
            this.Controls.Add(this.m_Validate);
            this.Controls.Add(this.m_ProgressBar);
            this.Controls.Add(this.m_ProgressText);
            this.Controls.Add(this.m_FixUUID);
            this.Controls.Add(this.m_CheckUUID);
            this.Controls.Add(this.m_CheckStructure);
            this.Controls.Add(this.m_SourceDirectory);
            this.Controls.Add(this.label1);
            this.Name = "MValidateDialogsForm";
            this.Text = "Validate dialogs";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Public handler meant to be attached to an event from outside. Focus is moved only while
        /// the form is visible.
        /// </summary>
        public void MValidateDialogsForm_Setfocus(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                m_SourceDirectory.Focus();
            }
        }

        /// <summary>
        /// Called from the constructor, every input change and StopSearching. It is the single
        /// place that decides whether Validate is enabled.
        /// </summary>
        public void CheckStartConditions()
        {
            // The button is enabled only when the folder exists, a check is ticked and no scan
            // is running.
            if (BelraLor.IO.Directory.Exists((BelraLor.Path)m_SourceDirectory.Text) &&
                    (m_CheckStructure.Checked || m_CheckUUID.Checked) && !m_Searching)
            {
                m_Validate.Enabled = true;
            }
            else
            {
                m_Validate.Enabled = false;
            }
        }

        /// <summary>
        /// Runs on the UI thread, either from Cancel, from an end signal posted by the worker, or
        /// through Invoke when the folder is empty. Cancelling only signals the token, and the
        /// plugin decides when to stop.
        /// </summary>
        public void StopSearching()
        {
            // The field is copied to a local so the null check and the Cancel call act on the same
            // source.
            var token = m_Token;
            if (token != null)
            {
                token.Cancel();
            }

            // Clearing the flag before CheckStartConditions lets the Validate button be enabled
            // again.
            m_Searching = false;

            // The virtual list sizes are resynced to the pending lists, so rows added up to the
            // stop stay visible.
            m_ResultListViewDoubleUUID.VirtualListSize = m_PendingResultsDoubleUUID.Count;
            m_ResultListViewInvalidStructure.VirtualListSize = m_PendingResultsInvalidStructure.Count;

            CheckStartConditions();
        }

        /// <summary>
        /// Closing by the user only hides the form, so the instance, its results and any running
        /// scan survive. The form is reused next time it is shown.
        /// </summary>
        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            // Closes for any other reason, such as owner or application shutdown, go ahead
            // normally.
            if (e.CloseReason != CloseReason.UserClosing)
                return;
            this.Hide();
            e.Cancel = true;
        }

        /// <summary>
        /// Whatever the dialog returns, the button state is re-evaluated before the handler ends.
        /// </summary>
        private void OnChangeSourceDirectoryClicked(object sender, EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();

            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                // The Text change already triggers CheckStartConditions. The explicit call after
                // it also covers the case where the dialog is cancelled.
                m_SourceDirectory.Text = dialog.SelectedPath;
            }

            CheckStartConditions();
        }

        /// <summary>
        /// Every toggle also re-checks whether Validate can start, because the UUID box is one of
        /// the two checks that allow it.
        /// </summary>
        private void OnCheckUUIDSCheckedChanged(object sender, EventArgs e)
        {
            // Fixing duplicates is offered only while the UUID check is on. A previously ticked
            // fix box keeps its Checked value even while it is disabled.
            if (m_CheckUUID.Checked)
            {
                m_FixUUID.Enabled = true;
            }
            else
            {
                m_FixUUID.Enabled = false;
            }

            CheckStartConditions();
        }

        /// <summary>
        /// Starts a run on the UI thread. It resets views and pending lists, creates a new token,
        /// wraps the three callbacks, and passes a snapshot of the inputs to a new worker thread.
        /// </summary>
        private void OnValidateClicked(object sender, EventArgs e)
        {
            // New sorters are built over the same pending lists before the lists are cleared
            // below. They therefore see the results of the new run as items are added.
            m_DoubleUUIDSorter = new MSearchSorter(m_PendingResultsDoubleUUID);
            m_InvalidStructureSorter = new MSearchSorter(m_PendingResultsInvalidStructure);

            // The size is reset to 0 before entering virtual mode and before the lists are
            // cleared. Otherwise RetrieveVirtualItem could ask for indices that no longer exist.
            m_ResultListViewInvalidStructure.VirtualListSize = 0;
            // Virtual mode and the detail view are set on every run. The first run is the one that
            // switches both views out of their constructor state.
            m_ResultListViewInvalidStructure.VirtualMode = true;
            m_ResultListViewInvalidStructure.View = System.Windows.Forms.View.Details;
            m_ResultListViewInvalidStructure.Invalidate();
            m_ResultListViewInvalidStructure.UseCompatibleStateImageBehavior = false;


            m_ResultListViewDoubleUUID.VirtualListSize = 0;
            m_ResultListViewDoubleUUID.VirtualMode = true;
            m_ResultListViewDoubleUUID.View = System.Windows.Forms.View.Details;
            m_ResultListViewDoubleUUID.Invalidate();
            m_ResultListViewDoubleUUID.UseCompatibleStateImageBehavior = false;

            m_PendingResultsDoubleUUID.Clear();
            m_PendingResultsInvalidStructure.Clear();

            // The flag is set before the worker starts, so an end signal can't arrive before
            // searching is marked as running.
            m_Searching = true;
            m_InvalidStructureCount.Text = "0";
            m_DoubleNodeUUIDCount.Text = "0";
            // Disabled directly here as well, because CheckStartConditions is not called again
            // until the run stops or an input changes.
            m_Validate.Enabled = false;
            
            // Each run gets a new token source. StopSearching cancels only the most recent one.
            m_Token = new CancellationTokenSource();

            // Callbacks from an earlier run are dropped once a newer run has replaced its token.
            var token = m_Token;
            // Each callback only posts work to the UI thread and returns, so the plugin's thread
            // never waits for the UI.
            MValidateDialogsOptions.OnProgress onProgress = (current, count) =>
                BeginInvoke(new Action(() => { if (token == m_Token) OnProgress(current, count); }));
            MValidateDialogsOptions.OnInvalidStructureFound onFound = found =>
                BeginInvoke(new Action(() => { if (token == m_Token) OnInvalidStructureFound(found); }));
            MValidateDialogsOptions.OnDoubleUUIDFound onDoubleUUIDFound = found =>
                BeginInvoke(new Action(() => { if (token == m_Token) OnDoubleNodeUUIDFound(found); }));

            // The folder text and check box states are read now. Changing them during the run has
            // no effect on the run.
            MValidateDialogsOptions options = new MValidateDialogsOptions(m_SourceDirectory.Text,
                m_CheckStructure.Checked, m_CheckUUID.Checked, m_FixUUID.Checked, m_Token, onProgress,
                onFound, onDoubleUUIDFound);

            // A background thread does not keep the process alive if the host exits during a scan.
            Thread worker = new Thread(OnValidateDialogs);
            worker.IsBackground = true;
            // The options object arrives in OnValidateDialogs as its object parameter.
            worker.Start(options);
        }

        /// <summary>
        /// A click while nothing is running does nothing.
        /// </summary>
        private void OnCancelClicked(object sender, EventArgs e)
        {
            if(m_Searching)
            {
                StopSearching();
            }
        }

        private void OnCheckStructureCheckedChanged(object sender, EventArgs e)
        {
            CheckStartConditions();
        }

        /// <summary>
        /// Close raises FormClosing with the user-closing reason, so the form is hidden rather than
        /// disposed.
        /// </summary>
        private void OnOkClick(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The sorter returns the item at the sorted position. For example, after sorting on column
        /// 1, index 0 is the row with the lowest logical name under the sorter's ordering.
        /// </summary>
        private void OnResultListViewDoubleUUIDRetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            // Rows are served through the sorter, so the row index maps to sorted order, not
            // insertion order.
            e.Item = m_DoubleUUIDSorter.GetSortedValue(e.ItemIndex);
        }

        private void OnResultListViewInvalidStructureRetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            e.Item = m_InvalidStructureSorter.GetSortedValue(e.ItemIndex);
        }

        /// <summary>
        /// Each keystroke re-checks the folder, so Validate becomes enabled as soon as the typed
        /// path exists.
        /// </summary>
        private void OnSourceDirectoryTextChanged(object sender, EventArgs e)
        {
            CheckStartConditions();
        }

        /// <summary>
        /// Signature used to set the progress maximum through Invoke from the worker.
        /// </summary>
        private delegate void UpdateProgressItemsHandler(int maximum);

        /// <summary>
        /// A non-null path is a progress step, and a null path signals that the scan has ended. In
        /// the end case, count tells whether anything was searched.
        /// </summary>
        private void OnProgress(string current, int count)
        {
            // The callbacks built in OnValidateClicked already post to the UI thread. This branch
            // covers direct calls from another thread by re-posting the same call.
            if (this.InvokeRequired)
            {
                var onProgress = new MValidateDialogsOptions.OnProgress(OnProgress);
                this.BeginInvoke(onProgress, new object[] { current, count });
            }
            else
            {
                if (current != null)
                {
                    // Update only as long as its less than the maximum
                    if (count <= m_ProgressBar.Maximum)
                    {
                        // Refresh repaints the label at once instead of waiting for the next paint
                        // cycle.
                        m_ProgressText.Text = "Searching file " + current;
                        m_ProgressText.Refresh();
                        m_ProgressBar.Value = count;
                    }
                }
                else
                {
                    // Stop searching
                    if ((count == 0) && (!m_Token.IsCancellationRequested))
                    {
                        // Shown only when the end signal reports zero and the user did not cancel.
                        MessageBox.Show(this, "Could not search for files");
                    }

                    m_ProgressText.Text = "Done.";
                    // The bar is filled on every end signal, including after cancelling.
                    m_ProgressBar.Value = m_ProgressBar.Maximum;
                    StopSearching();
                }
            }
        }

        /// <summary>
        /// Appends one batch of structure results on the UI thread. A null batch ends the run
        /// instead.
        /// </summary>
        private void OnInvalidStructureFound(List<string[]> invalidDialogs)
        {
            if (this.InvokeRequired)
            {
                var onInvalidStructureFound = new MValidateDialogsOptions.OnInvalidStructureFound(OnInvalidStructureFound);

                this.BeginInvoke(onInvalidStructureFound, new object[] { invalidDialogs });
            }
            else
            {
                // A null batch is the worker's signal that the scan is over.
                if (invalidDialogs != null)
                {
                    // Suspends layout on the form while the batch is added, and resumes it once
                    // the list size and columns are updated.
                    this.SuspendLayout();
                    foreach (string[] result in invalidDialogs)
                    {
                        ListViewItem item = new ListViewItem(result);
                        m_PendingResultsInvalidStructure.Add(item);
                    }
                    // The count label shows the running total across all batches, not the size of
                    // this batch.
                    m_InvalidStructureCount.Text = "" + m_PendingResultsInvalidStructure.Count;

                    // The view learns the new row count here. Rows past the old size are then
                    // fetched through the sorter.
                    m_ResultListViewInvalidStructure.VirtualListSize = m_PendingResultsInvalidStructure.Count;
                    // Unlike the other list, every batch refits all columns of this one to their
                    // content.
                    m_ResultListViewInvalidStructure.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
                    this.ResumeLayout();
                    // Forces a repaint, so rows already shown are fetched again under the current
                    // sort.
                    m_ResultListViewInvalidStructure.Refresh();
                }
                else
                {
                    StopSearching();
                }
            }
        }

        /// <summary>
        /// Appends one batch of duplicate-UUID results on the UI thread. A null batch ends the run,
        /// as in the structure handler.
        /// </summary>
        private void OnDoubleNodeUUIDFound(List<string[]> doubleUUID)
        {
            if (this.InvokeRequired)
            {
                var onDoubleUUIDFound = new MValidateDialogsOptions.OnDoubleUUIDFound(OnDoubleNodeUUIDFound);

                this.BeginInvoke(onDoubleUUIDFound, new object[] { doubleUUID });
            }
            else
            {
                // Check if the first item is added to the list. This is needed, because we need to recalculate
                // the width of the first column then
                if (doubleUUID != null)
                {
                    this.SuspendLayout();
                    // This is recorded before the batch is added, so the column resize below runs
                    // once per scan.
                    bool firstItem = m_PendingResultsDoubleUUID.Count == 0;

                    foreach (string[] result in doubleUUID)
                    {
                        ListViewItem item = new ListViewItem(result);
                        m_PendingResultsDoubleUUID.Add(item);
                    }
                    // The count label shows the running total across all batches. For example,
                    // batches of 3 and 2 show 3 and then 5.
                    m_DoubleNodeUUIDCount.Text = "" + m_PendingResultsDoubleUUID.Count;

                    // Set after the batch is added, so the view never asks for an index the
                    // pending list lacks.
                    m_ResultListViewDoubleUUID.VirtualListSize = m_PendingResultsDoubleUUID.Count;

                    // Resize the first column only when the first entry is added
                    if (firstItem)
                    {
                        // Only column 0, the dialog path, is fitted to content, and only on the
                        // first batch. This avoids resizing on every batch.
                        m_ResultListViewDoubleUUID.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.ColumnContent);
                    }

                    this.ResumeLayout();
                    // Repaints so visible rows are served again through the sorter with the new
                    // data.
                    m_ResultListViewDoubleUUID.Refresh();
                }
                else
                {
                    StopSearching();
                }
            }
        }

        /// <summary>
        /// Counts the files, sets the bar's range on the UI thread, and then hands control to the
        /// plugin on this thread until it returns.
        /// </summary>
        private void OnValidateDialogs(object o)
        {
            // Runs on the worker thread. Counts every file under the folder, of any extension, so
            // the progress maximum can exceed the number of dialogs actually scanned.
            int numberOfFiles = BelraLor.IO.Directory.GetFiles((BelraLor.Path)((MValidateDialogsOptions)o).SourceDirectory, "*.*",
                SearchOption.AllDirectories).Length;

            // With no files at all, the plugin is never called.
            if (numberOfFiles != 0)
            {
                if(this.InvokeRequired)
                {
                    // Setting the maximum goes through Invoke, which blocks until the UI thread
                    // has applied it. That way the bar's range is set before any progress report
                    // from ValidateDialogs can arrive.
                    m_ProgressBar.Invoke(new UpdateProgressItemsHandler(UpdateProgressItems), numberOfFiles);
                }
                else
                {
                    // Reached only if this method runs on the UI thread itself.
                    m_ProgressBar.Maximum = numberOfFiles;
                }
                // Results and progress come back through the three callbacks in the options. Each
                // callback re-posts itself to the UI thread with BeginInvoke.
                m_PluginInterface.ValidateDialogs((MValidateDialogsOptions)o);
            }
            else
            {
                if (this.InvokeRequired)
                {
                    // An empty folder ends the scan here, without calling ValidateDialogs. No
                    // "could not search" message is shown, and the Validate button is re-enabled.
                    this.Invoke(new Action(StopSearching));
                }
                else
                {
                    // The same stop path as above, taken when already on the UI thread.
                    StopSearching();
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread through Invoke from the worker, before any progress step is
        /// handled.
        /// </summary>
        private void UpdateProgressItems(int maximum)
        {
            // The bar's Minimum is never changed, so its range runs from the default minimum up to
            // the file count.
            m_ProgressBar.Maximum = maximum;
        }

        private void OnDoubleUUIDMouseDoubleClicked(object sender, MouseEventArgs e)
        {
            // HitTest on empty space returns an info object whose Item is null. Both checks are
            // needed.
            var item = m_ResultListViewDoubleUUID.HitTest(e.Location);

            if (item != null && item.Item != null)
            {
                ListViewItem selectedItem = item.Item;
                // The event carries two strings: the dialog path, and the node UUID from the third
                // column.
                string[] result = new string[2];
                result[0] = selectedItem.SubItems[0].Text;
                result[1] = selectedItem.SubItems[2].Text;
                // The clicked item itself is passed as the sender, so a handler can reach all of
                // its sub-items.
                raise_ResultDoubleClicked(item.Item, new MSearchResultArgs(result));
            }
        }

        /// <summary>
        /// The column index comes straight from the header click. What repeated clicks on one
        /// column do is decided by the sorter.
        /// </summary>
        private void OnDoubleUUIDColumnClicked(object sender, ColumnClickEventArgs e)
        {
            // The sorter reorders the view of the pending list. Refresh makes the virtual list
            // fetch rows again in the new order.
            m_DoubleUUIDSorter.SortOn(e.Column);
            m_ResultListViewDoubleUUID.Refresh();
        }

        private void OnInvalidStructureMouseDoubleClicked(object sender, MouseEventArgs e)
        {
            // The same hit test as in the duplicate-UUID handler, where an empty area yields a
            // null Item.
            var item = m_ResultListViewInvalidStructure.HitTest(e.Location);

            if (item != null && item.Item != null)
            {
                ListViewItem selectedItem = item.Item;
                string[] result = new string[2];
                // Only the dialog path is available, because this view has a single column.
                result[0] = selectedItem.SubItems[0].Text;
                // Structure results have no node, so the second entry is left empty.
                result[1] = "";
                raise_ResultDoubleClicked(item.Item, new MSearchResultArgs(result));
            }
        }

        /// <summary>
        /// Sorts the structure results by the clicked column and refreshes the view, so its rows
        /// are fetched again in the new order.
        /// </summary>
        private void OnInvalidStructureColumnClicked(object sender, ColumnClickEventArgs e)
        {
            m_InvalidStructureSorter.SortOn(e.Column);
            m_ResultListViewInvalidStructure.Refresh();
        }
    }
}
