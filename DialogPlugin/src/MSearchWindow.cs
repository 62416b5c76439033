/*
 * Runs a search dialog: it gathers the query text and the checked location and option boxes, then
 * raises SearchRequested on a background thread. The event carries an MSearchStartOptions with
 * those values, a cancellation token and a callback for result batches. Each batch is posted back
 * to the UI thread, appended to m_PendingResults and shown through a virtual list whose rows come
 * from m_Sorter. A null batch ends the search, and Stop or OK cancels it. Batches from a cancelled
 * or replaced search are dropped by comparing tokens. Locations and options should be added before
 * Init, since Init sizes the window from them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using System.Runtime.ExceptionServices;

namespace AlreRio
{
    public class MSearchWindow : Form
    {
        /// <summary>
        /// Every row found by the current search, in arrival order; the virtual list size is kept
        /// equal to its count.
        /// </summary>
        private List<ListViewItem> m_PendingResults;
        private Button m_OK;
        private Label label1;
        private GroupBox m_SearchLocations;
        private GroupBox m_SearchOptions;
        private TableLayoutPanel m_OptionsPanel;
        private CustomListView m_Results;
        private ComboBox m_SearchField;
        private ProgressBar m_ProgressBar;
        private Button m_Find;
        private FlowLayoutPanel m_SearchFlow;
        private FlowLayoutPanel m_OptionsFlow;
        private Label label2;
        private Label m_NumResults;
        private Container components;
        private MSearchSorter m_Sorter;
        /// <summary>
        /// True from StartSearching until StopSearching; decides whether the Find button starts or
        /// stops.
        /// </summary>
        private bool m_Searching;
        /// <summary>
        /// Null while no search runs; a new instance per search also serves as that search's
        /// identity for dropping late batches.
        /// </summary>
        private CancellationTokenSource m_Token;

        protected void raise_ResultDoubleClicked(object sender, EventArgs e)
        {
            // Copying the delegate first keeps a handler removed on another thread between the
            // check and the call from causing a null call.
            EventHandler handler = ResultDoubleClicked;
            if (handler != null)
                handler(sender, e);
        }

        public event EventHandler ResultDoubleClicked;

        protected void raise_SearchRequested(object sender, EventArgs e)
        {
            EventHandler handler = SearchRequested;
            if (handler != null)
                handler(sender, e);
        }

        public event EventHandler SearchRequested;

        public MSearchWindow()
        {
            // If InitializeComponent throws, the finally block disposes the half-built form before
            // the exception leaves the constructor.
            bool constructed = false;
            try
            {
                this.InitializeComponent();
                this.m_Searching = false;
                this.m_Token = null;
                this.m_Sorter = null;
                this.m_PendingResults = new List<ListViewItem>();

                this.DoubleBuffered = true;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                    base.Dispose(true);
            }
        }

        public void AddSearchLocation(string location)
        {
            CheckBox box = new CheckBox();
            box.Text = location;
            m_SearchFlow.Controls.Add(box);
        }

        public void AddSearchOption(string option)
        {
            CheckBox box = new CheckBox();
            box.Text = option;
            m_OptionsFlow.Controls.Add(box);
        }

        public void EnableLocation(string location)
        {
            // Only the first box whose text matches exactly is checked; an unknown location
            // changes nothing.
            foreach (CheckBox box in this.m_SearchFlow.Controls)
            {
                if (box.Text.Equals(location))
                {
                    box.Checked = true;
                    break;
                }
            }
        }

        public void SetResultFormat(string[] format)
        {
            // Old columns are replaced, not merged; double-click reads the second value of a row,
            // so a format needs at least two columns.
            m_Results.Columns.Clear();
            for (int i = 0; i < format.Length; ++ i)
            {
                m_Results.Columns.Add(format[i]);
            }
        }



        public void Init()
        {
            this.SetupUI();
        }

        private void DisposeLateUserContent()
        {
            if (this.components != null)
                this.components.Dispose();
            CancellationTokenSource token = this.m_Token;
            if (token == null)
                return;
            token.Cancel();
            IDisposable idisposable = this.m_Token;
            if (idisposable == null)
                return;
            idisposable.Dispose();
        }

        /// <summary>
        /// The list runs in virtual mode, so it holds no items and asks RetrieveVirtualItem for
        /// each visible row; Enter presses Find and Escape presses OK.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_OK = new Button();
            this.label1 = new Label();
            this.m_SearchLocations = new GroupBox();
            this.m_SearchFlow = new FlowLayoutPanel();
            this.m_SearchOptions = new GroupBox();
            this.m_OptionsFlow = new FlowLayoutPanel();
            this.m_OptionsPanel = new TableLayoutPanel();
            this.m_Results = new CustomListView();
            this.m_SearchField = new ComboBox();
            this.m_ProgressBar = new ProgressBar();
            this.m_Find = new Button();
            this.label2 = new Label();
            this.m_NumResults = new Label();
            this.m_SearchLocations.SuspendLayout();
            this.m_SearchOptions.SuspendLayout();
            this.m_OptionsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_OK
            // 
            this.m_OK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.m_OK.DialogResult = DialogResult.Cancel;
            this.m_OK.Location = new Point(299, 534);
            this.m_OK.Name = "m_OK";
            this.m_OK.Size = new Size(75, 23);
            this.m_OK.TabIndex = 0;
            this.m_OK.Text = "OK";
            this.m_OK.UseVisualStyleBackColor = true;
            m_OK.Click += new EventHandler(m_OK_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 12);
            this.label1.Name = "label1";
            this.label1.Size = new Size(62, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Search For:";
            // 
            // m_SearchLocations
            // 
            this.m_SearchLocations.Controls.Add(this.m_SearchFlow);
            this.m_SearchLocations.Dock = DockStyle.Fill;
            this.m_SearchLocations.Location = new Point(3, 3);
            this.m_SearchLocations.Name = "m_SearchLocations";
            this.m_SearchLocations.Size = new Size(179, 140);
            this.m_SearchLocations.TabIndex = 3;
            this.m_SearchLocations.TabStop = false;
            this.m_SearchLocations.Text = "Search Locations";
            // 
            // m_SearchFlow
            // 
            this.m_SearchFlow.Dock = DockStyle.Fill;
            this.m_SearchFlow.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.m_SearchFlow.Location = new Point(3, 16);
            this.m_SearchFlow.Name = "m_SearchFlow";
            this.m_SearchFlow.Size = new Size(173, 121);
            this.m_SearchFlow.TabIndex = 0;
            // 
            // m_SearchOptions
            // 
            this.m_SearchOptions.Controls.Add(this.m_OptionsFlow);
            this.m_SearchOptions.Dock = DockStyle.Fill;
            this.m_SearchOptions.Location = new Point(188, 3);
            this.m_SearchOptions.Name = "m_SearchOptions";
            this.m_SearchOptions.Size = new Size(180, 140);
            this.m_SearchOptions.TabIndex = 4;
            this.m_SearchOptions.TabStop = false;
            this.m_SearchOptions.Text = "Search Options";
            // 
            // m_OptionsFlow
            // 
            this.m_OptionsFlow.Dock = DockStyle.Fill;
            this.m_OptionsFlow.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.m_OptionsFlow.Location = new Point(3, 16);
            this.m_OptionsFlow.Name = "m_OptionsFlow";
            this.m_OptionsFlow.Size = new Size(174, 121);
            this.m_OptionsFlow.TabIndex = 0;
            // 
            // m_OptionsPanel
            // 
            this.m_OptionsPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.m_OptionsPanel.ColumnCount = 2;
            this.m_OptionsPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            this.m_OptionsPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            this.m_OptionsPanel.Controls.Add(this.m_SearchLocations, 0, 0);
            this.m_OptionsPanel.Controls.Add(this.m_SearchOptions, 1, 0);
            this.m_OptionsPanel.Location = new Point(3, 35);
            this.m_OptionsPanel.Margin = new Padding(0);
            this.m_OptionsPanel.Name = "m_OptionsPanel";
            this.m_OptionsPanel.RowCount = 1;
            this.m_OptionsPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
            this.m_OptionsPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
            this.m_OptionsPanel.Size = new Size(371, 146);
            this.m_OptionsPanel.TabIndex = 5;
            // 
            // m_Results
            // 
            this.m_Results.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.m_Results.Location = new Point(3, 200);
            this.m_Results.Name = "m_Results";
            this.m_Results.Size = new Size(370, 316);
            this.m_Results.TabIndex = 6;
            this.m_Results.UseCompatibleStateImageBehavior = false;
            this.m_Results.View = View.Details;
            this.m_Results.VirtualMode = true;
            this.m_Results.ColumnClick += new ColumnClickEventHandler(this.m_Results_ColumnClick);
            this.m_Results.RetrieveVirtualItem += new RetrieveVirtualItemEventHandler(this.m_Results_RetrieveVirtualItem);
            this.m_Results.MouseDoubleClick += new MouseEventHandler(this.m_Results_DoubleClick);
            // 
            // m_SearchField
            // 
            this.m_SearchField.FormattingEnabled = true;
            this.m_SearchField.Location = new Point(80, 9);
            this.m_SearchField.Name = "m_SearchField";
            this.m_SearchField.Size = new Size(214, 21);
            this.m_SearchField.TabIndex = 7;
            // 
            // m_ProgressBar
            // 
            this.m_ProgressBar.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.m_ProgressBar.Location = new Point(4, 534);
            this.m_ProgressBar.Name = "m_ProgressBar";
            this.m_ProgressBar.Size = new Size(290, 23);
            this.m_ProgressBar.Style = ProgressBarStyle.Marquee;
            this.m_ProgressBar.TabIndex = 8;
            this.m_ProgressBar.Visible = false;
            // 
            // m_Find
            // 
            this.m_Find.Location = new Point(300, 9);
            this.m_Find.Name = "m_Find";
            this.m_Find.Size = new Size(74, 23);
            this.m_Find.TabIndex = 9;
            this.m_Find.Text = "Find";
            this.m_Find.UseVisualStyleBackColor = true;
            this.m_Find.Click += new EventHandler(this.m_Find_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(4, 184);
            this.label2.Name = "label2";
            this.label2.Size = new Size(75, 13);
            this.label2.TabIndex = 10;
            this.label2.Text = "Results found:";
            // 
            // m_NumResults
            // 
            this.m_NumResults.Location = new Point(77, 184);
            this.m_NumResults.Name = "m_NumResults";
            this.m_NumResults.Size = new Size(108, 13);
            this.m_NumResults.TabIndex = 11;
            this.m_NumResults.Text = "0";
            this.m_NumResults.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // MSearchWindow
            // 
            this.AcceptButton = this.m_Find;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.m_OK;
            this.ClientSize = new Size(377, 560);
            this.Controls.Add(this.m_NumResults);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_Find);
            this.Controls.Add(this.m_ProgressBar);
            this.Controls.Add(this.m_SearchField);
            this.Controls.Add(this.m_Results);
            this.Controls.Add(this.m_OptionsPanel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_OK);
            this.Name = "MSearchWindow";
            this.Text = "Find";
            this.FormClosing += new FormClosingEventHandler(this.MSearchWindow_FormClosing);
            this.m_SearchLocations.ResumeLayout(false);
            this.m_SearchOptions.ResumeLayout(false);
            this.m_OptionsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void m_OK_Click(object sender, EventArgs e)
        {
            // Closing after stopping means the FormClosing handler only hides the window, keeping
            // the results already shown.
            this.StopSearching();
            this.Close();
        }


        private void m_Results_DoubleClick(object sender, MouseEventArgs e)
        {
            // We need to use HitTest to determine where the user clicked
            ListViewHitTestInfo info = m_Results.HitTest(e.Location);
            // If they clicked on a result, make and give them that result.
            if(null != info && null != info.Item)
            {
                // SubItems[1] throws if the row has fewer than two values.
                ListViewItem itemAt = info.Item;
                string[] resultArgs = new string[2] { itemAt.SubItems[1].Text, null };
                this.raise_ResultDoubleClicked(info.Item, new MSearchResultArgs(resultArgs));
            }
            
        }

        private void m_Find_Click(object sender, EventArgs e)
        {
            if (this.m_Searching)
            {
                StopSearching();
            }
            else
            {
                // A blank or whitespace-only query starts nothing and leaves the current state as
                // is.
                string text = this.m_SearchField.Text;
                if (string.IsNullOrWhiteSpace(text))
                    return;
                this.StartSearching();
            }
        }

        private void StartSearching()
        {
            // The list and counter are reset before the thread starts, so no row from the previous
            // search is shown next to new ones.
            this.m_NumResults.Text = "0";
            this.m_Searching = true;
            this.m_ProgressBar.Visible = true;
            m_Find.Text = "Stop";
            m_Token = new CancellationTokenSource();
            m_Results.VirtualListSize = 0;
            m_PendingResults.Clear();
            m_Results.Invalidate();
            this.Refresh();
            
            m_Sorter = new MSearchSorter( m_PendingResults );
            // A background thread does not keep the process alive if the window's owner exits
            // mid-search.
            Thread thread = new Thread(new ParameterizedThreadStart(this.OnDoSearch));
            thread.IsBackground = true;
            // Captured per search: after StopSearching sets m_Token to null, or a new search
            // replaces it, the comparison fails and the batch is discarded.
            CancellationTokenSource searchToken = m_Token;
            MSearchStartOptions.AddResultHandler addHandler = r => this.BeginInvoke((MethodInvoker) delegate
            {
                // Batches from a search that has since been stopped or replaced are dropped.
                if (this.m_Token == searchToken)
                    this.OnResultFound(r);
            });
            HashSet<string> searchOptions = this.GatherSearchOptions();
            HashSet<string> searchLocations = this.GatherSearchLocations();
            MSearchStartOptions startOptions = new MSearchStartOptions(m_Token.Token, m_SearchField.Text, searchOptions, searchLocations, addHandler);
            // A count of 200 is passed on to the search handler; how it splits results into
            // batches is up to that handler.
            startOptions.ResultBatchSize = 200;
            thread.Start(startOptions);
        }

        private void SetupUI()
        {
            this.SuspendLayout();
            this.FormBorderStyle = FormBorderStyle.Sizable;
            // AutoSize attributes
            this.m_OptionsFlow.AutoSize = true;
            this.m_OptionsFlow.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_OptionsFlow.PerformLayout();

            this.m_SearchFlow.AutoSize = true;
            this.m_SearchFlow.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_SearchFlow.PerformLayout();

            // The window must be at least as wide as both option groups.
            Size minimumSize = this.MinimumSize;
            // Example: flows 120 and 150 pixels wide give a minimum width of 280, and the current
            // minimum height is kept.
            this.MinimumSize = new Size(this.m_SearchFlow.Size.Width + this.m_OptionsFlow.Size.Width + 10, minimumSize.Height);
            this.ResumeLayout();
            this.Invalidate(true);
        }

        private void OnResultFound(List<string[]> result)
        {
            // If called off the UI thread, it re-posts itself there, because list and label
            // updates must run on the thread that owns them.
            if (this.InvokeRequired)
            {
                MSearchStartOptions.AddResultHandler addHandler = new MSearchStartOptions.AddResultHandler(this.OnResultFound);
                object[] parameters = new object[1] { result };
                this.BeginInvoke(addHandler, parameters);
            }
            else if (result != null)
            {
                SuspendLayout();
                foreach (string[] res in result)
                {
                    m_PendingResults.Add(new ListViewItem(res));
                }
                // Example: batches of 200, 200 and 37 rows leave the label at 437 and the virtual
                // list asking for rows 0 to 436.
                m_NumResults.Text = "" + m_PendingResults.Count;
                m_Results.VirtualListSize = m_PendingResults.Count;
                ResumeLayout();
            }
            else
            {
                // A null batch signals that the search is finished.
                this.StopSearching();
            }
        }

        private void StopSearching()
        {
            // When no search is running the token is null and only the controls are reset, so a
            // second stop is harmless.
            CancellationTokenSource token = this.m_Token;
            if (token != null)
            {
                token.Cancel();
                IDisposable idisposable = this.m_Token;
                if (idisposable != null)
                    idisposable.Dispose();
                this.m_Token = null;
            }
            this.m_Searching = false;
            this.SuspendLayout();
            this.m_ProgressBar.Visible = false;
            this.m_Find.Text = "Find";
            // Rows already received stay listed after a stop.
            m_Results.VirtualListSize = m_PendingResults.Count;
            this.ResumeLayout();
        }

        private HashSet<string> GatherSearchOptions()
        {
            HashSet<string> options = new HashSet<string>();
            // A HashSet collapses boxes with the same text into one entry.
            foreach (CheckBox checkBox in this.m_OptionsFlow.Controls)
            {
                if (checkBox.Checked)
                    options.Add(checkBox.Text);
            }
            return options;
        }

        private HashSet<string> GatherSearchLocations()
        {
            HashSet<string> locations = new HashSet<string>();
            foreach (CheckBox checkBox in this.m_SearchFlow.Controls)
            {
                if (checkBox.Checked)
                    locations.Add(checkBox.Text);
            }
            return locations;
        }

        private void OnDoSearch(object o)
        {
            // The cast throws if the start options are not EventArgs; handlers run on this
            // background thread, not the UI thread.
            this.raise_SearchRequested(this, (EventArgs) o);
        }

        private void MSearchWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A close by the user only hides the window, so it can be shown again with its
            // results and checkboxes intact; other closes (exit, shutdown) go ahead.
            if (e.CloseReason != CloseReason.UserClosing)
                return;
            Hide();
            e.Cancel = true;
        }

        /// <summary>
        /// Public so it can be wired to an outside event; it does nothing while the window is
        /// hidden.
        /// </summary>
        public void MSearchWindow_Setfocus(object sender, EventArgs e)
        {
            if (!this.Visible)
                return;
            m_SearchField.Focus();
            m_SearchField.SelectAll();
        }

        private void m_Results_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            // m_Sorter is set before the list can grow above zero rows, so it exists whenever a
            // row is requested.
            e.Item = m_Sorter.GetSortedValue(e.ItemIndex);
        }

        private void m_Results_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Out-of-range columns and clicks before the first search are ignored; Invalidate
            // makes the list fetch its rows again in the new order.
            if ( m_Sorter != null && 0 <= e.Column && e.Column < m_Results.Columns.Count )
            {
                m_Sorter.SortOn(e.Column);
                m_Results.Invalidate();
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            // base.Dispose sits in a finally block, so the form is still released if cancelling or
            // disposing the token throws.
            if (disposing)
            {
                try
                {
                    DisposeLateUserContent();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
                base.Dispose(false);
        }
    }
}
