/*
 * Shows a tool window that scans the translated strings the plugin collects and lists keys whose
 * speaker field is empty or names a speaker missing from the plugin's speaker list. Refresh runs
 * the scan on a worker thread, which passes each problem, the status text and the progress back to
 * the UI thread through Invoke. Every problem found is kept in a full list. The two toggle buttons
 * choose which problems the list box shows, and their captions count each kind. Double-clicking an
 * entry opens an editor panel for that file and key, and a user close only hides the window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.ExceptionServices;
using AlnoTix;

namespace DortaLor
{
    public class TranslatedStringKeyProblemFinder : System.Windows.Forms.Form
    {
        /// <summary>
        /// These delegates wrap UI methods so the worker thread can run them on the UI thread
        /// through Control.Invoke.
        /// </summary>
        private delegate void AddListItemHandler (TSProblem str);
        private delegate void UpdateInfoHandler (string str);
        private delegate void UpdateProgressbarHandler (int value, int maximum);

        // 2 bits are reserved for problem flags. the rest is free for other purposes if need be.
        const int s_SpeakerlessBit = 0x01;
        const int s_InvalidSpeakerBit = 0x02;
        /// <summary>
        /// A key is reported only when its flags share at least one bit with this mask.
        /// </summary>
        const int s_AllTheProblems = s_SpeakerlessBit|s_InvalidSpeakerBit;

        /// <summary>
        /// Holds one reported key: the collection key it came from, the string key and its problem
        /// flags. ToString gives the list box text, e.g. file "menu" with key "Title" shows as
        /// "menu(Title)".
        /// </summary>
        private class TSProblem
        {
            public string m_File, m_Key;
            public int m_Problem;

            public TSProblem (string file, string key, int problem)
            {
                this.m_File = file; this.m_Key = key; this.m_Problem = problem;
            }

            override public string ToString ()
            {
                return m_File + "(" + m_Key + ")";
            }
        }

        /// <summary>
        /// OnRefreshClick sets this on the UI thread before it starts the worker, and the worker
        /// clears it as its last step, so a second scan cannot start while one runs.
        /// </summary>
        private bool m_IsRefreshing = false;

        /// <summary>
        /// Holds every problem of the last scan, whatever the filters show; OnFilter rebuilds the
        /// list box from it.
        /// </summary>
        private List<TSProblem> m_TSProblemList;

        /// <summary>
        /// Refresh resets these counts to zero and AddListItem raises them. A key with both bits
        /// set raises both counts.
        /// </summary>
        private int m_SpeakerlessSpeakers, m_InvalidSpeakers;

        TranslatedStringKeyEditorForm m_ParentForm;

        /// <summary>
        /// Holds the last worker started; the next refresh joins it first.
        /// </summary>
        Thread m_RefreshThread = null;

        private ToolStrip m_Toolbar;
        private ToolStripButton m_BtnRefresh;
        private ListBox m_TSList;
        private ToolStripProgressBar m_ProgressBar;
        private ToolStripLabel m_Log;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton m_SpeakerlessFilter;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton m_InvalidFilter;
        private ToolStripSeparator toolStripSeparator1;
        private System.ComponentModel.Container components;

        public TranslatedStringKeyProblemFinder(TranslatedStringKeyEditorForm form)
        {
            // If setup throws, the finally block disposes the half-built form before the exception
            // propagates.
            bool success = false;

            try
            {
                this.InitializeComponent();

                this.m_IsRefreshing = false;
                this.m_RefreshThread = null;

                this.m_ParentForm = form;

                this.m_TSProblemList = new List<TSProblem>();

                success = true;
            }
            finally
            {
                if (!success)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread through Invoke. The counters rise whatever the filters are set to,
        /// so the captions count all problems, not just the visible ones.
        /// </summary>
        void AddListItem(TSProblem item)
        {
            this.m_TSProblemList.Add(item);
            this.AddFormItem(item);

            int problems = item.m_Problem;

            bool speakerless = (problems & s_SpeakerlessBit) != 0;
            bool invalidSpeaker = (problems & s_InvalidSpeakerBit) != 0;
            if(speakerless)
            {
                IncreaseSpeakerlessSpeakers();
            }

            if(invalidSpeaker)
            {
                IncreaseInvalidSpeakers();
            }
        }

        void UpdateProgressbar (int value, int maximum)
        {
            // Maximum is set before Value, since a Value above the old Maximum would be out of
            // range and throw.
            this.m_ProgressBar.Maximum = maximum;
            this.m_ProgressBar.Value = value;
        }

        void UpdateInfo (string item)
        {
            this.m_Log.Text = item;
        }

        void AddFormItem (TSProblem item)
        {

            int problems = item.m_Problem;

            bool speakerless = (problems & s_SpeakerlessBit) != 0;
            bool invalidSpeaker = (problems & s_InvalidSpeakerBit) != 0;
            // An item is shown if any of its flags has its filter checked; e.g. flags 3 with the
            // speakerless filter off still show through the invalid filter.
            if((this.m_SpeakerlessFilter.Checked && speakerless) ||
                (this.m_InvalidFilter.Checked && invalidSpeaker))
            {
                this.m_TSList.Items.Add(item);
            }
        }

        void IncreaseSpeakerlessSpeakers ()
        {
            int nSpeakerless = ++this.m_SpeakerlessSpeakers;
            this.m_SpeakerlessFilter.Text = String.Format("Speakerless Text ({0})", nSpeakerless);
        }

        void IncreaseInvalidSpeakers ()
        {
            int nInvalidSpeakers = ++this.m_InvalidSpeakers;
            this.m_InvalidFilter.Text = String.Format("Invalid Speakers ({0})", nInvalidSpeakers);
        }

        /// <summary>
        /// Runs on the worker thread. Every UI change goes through Invoke, which blocks until the
        /// UI thread has run it.
        /// </summary>
        void RefreshProblems ()
        {
            TLocaCollectionData tLocaCollection = new TLocaCollectionData();

            TranslatedStringKeyPlugin tsKeyPlugin = AlnoTix.ToolFramework.Instance.ServiceManagerInstance
                .GetService<PluginService>()
                .GetPlugin<TranslatedStringKeyPlugin>();

            tsKeyPlugin.CollectLocaFiles(tLocaCollection);

            // The total key count across all collections becomes the progress maximum; e.g. files
            // with 10 and 5 keys give 15.
            int keySum = 0;
            foreach(var collection in tLocaCollection.Values)
            {
                keySum += collection.Count;
            }

            this.m_Toolbar.Invoke(new UpdateProgressbarHandler(UpdateProgressbar), 0, keySum);

            // A key names no speaker, or a speaker that the editor does not know.
            List<string> speakers = tsKeyPlugin.GetSpeakerList();
            int progress = 0;
            foreach(var collection in tLocaCollection)
            {
                // Shows the file being scanned.
                this.m_Toolbar.Invoke(new UpdateInfoHandler(UpdateInfo), collection.Key);
                foreach(MTranslatedString ts in collection.Value.Values)
                {
                    int problem = 0;
                    // The speaker field is parsed into a list. An empty list sets the speakerless
                    // bit, and each entry not in the known list sets the invalid bit, so both bits
                    // can be set.
                    MSpeakerList tsSpeakers = new MSpeakerList(ts.Speaker);
                    if(tsSpeakers.Count == 0)
                        problem |= s_SpeakerlessBit;
                    foreach(string speaker in tsSpeakers)
                    {
                        if(!speakers.Contains(speaker))
                            problem |= s_InvalidSpeakerBit;
                    }

                    if((problem & s_AllTheProblems) != 0)
                        this.m_TSList.Invoke(new AddListItemHandler(AddListItem), new TSProblem(collection.Key, ts.Key, problem));

                    // Progress advances for every key, not just for keys with problems.
                    this.m_Toolbar.Invoke(new UpdateProgressbarHandler(UpdateProgressbar), ++progress, keySum);
                }
            }

            this.m_Toolbar.Invoke(new UpdateInfoHandler(UpdateInfo), "Done!");

            // Cleared only after "Done!" is shown; from here a new refresh may start.
            this.m_IsRefreshing = false;
        }

        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TranslatedStringKeyProblemFinder));
            this.m_Toolbar = new ToolStrip();
            this.m_BtnRefresh = new ToolStripButton();
            this.m_ProgressBar = new ToolStripProgressBar();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.m_TSList = new ListBox();
            this.m_SpeakerlessFilter = new ToolStripButton();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.m_InvalidFilter = new ToolStripButton();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.m_Log = new ToolStripLabel();
            this.m_Toolbar.SuspendLayout();
            this.SuspendLayout();

            // 
            // m_Toolbar
            // 
            this.m_Toolbar.Items.AddRange(new ToolStripItem[] {
            this.m_BtnRefresh,
            this.m_ProgressBar,
            this.toolStripSeparator2,
            this.m_SpeakerlessFilter,
            this.toolStripSeparator3,
            this.m_InvalidFilter,
            this.toolStripSeparator1,
            this.m_Log});
            this.m_Toolbar.Location = new Point(0, 0);
            this.m_Toolbar.Name = "m_Toolbar";
            this.m_Toolbar.Size = new Size(830, 27);
            this.m_Toolbar.TabIndex = 0;

            // 
            // m_BtnRefresh
            // 
            this.m_BtnRefresh.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_BtnRefresh.Image = ((Image)(resources.GetObject("m_BtnRefresh.Image")));
            this.m_BtnRefresh.ImageTransparentColor = Color.Magenta;
            this.m_BtnRefresh.Name = "m_BtnRefresh";
            this.m_BtnRefresh.Size = new Size(23, 24);
            this.m_BtnRefresh.Text = "toolStripButton1";
            this.m_BtnRefresh.ToolTipText = "Refresh List";
            this.m_BtnRefresh.Click += new EventHandler(this.OnRefreshClick);

            // 
            // m_ProgressBar
            // 
            this.m_ProgressBar.Name = "m_ProgressBar";
            this.m_ProgressBar.Size = new Size(100, 24);

            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(6, 27);

            // 
            // m_SpeakerlessFilter
            // 
            this.m_SpeakerlessFilter.Checked = true;
            this.m_SpeakerlessFilter.CheckState = CheckState.Checked;
            this.m_SpeakerlessFilter.CheckOnClick = true;
            this.m_SpeakerlessFilter.Image = ((Image)(resources.GetObject("m_SpeakerlessFilter.Image")));
            this.m_SpeakerlessFilter.ImageTransparentColor = Color.Magenta;
            this.m_SpeakerlessFilter.Name = "m_SpeakerlessFilter";
            this.m_SpeakerlessFilter.Size = new Size(128, 24);
            this.m_SpeakerlessFilter.Text = "Speakerless (0)";
            this.m_SpeakerlessFilter.Click += new EventHandler(this.OnFilter);

            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new Size(6, 27);

            // 
            // m_InvalidFilter
            // 
            this.m_InvalidFilter.Checked = true;
            this.m_InvalidFilter.CheckState = CheckState.Checked;
            this.m_InvalidFilter.CheckOnClick = true;
            this.m_InvalidFilter.Image = ((Image)(resources.GetObject("m_InvalidFilter.Image")));
            this.m_InvalidFilter.ImageTransparentColor = Color.Magenta;
            this.m_InvalidFilter.Name = "m_InvalidFilter";
            this.m_InvalidFilter.Size = new Size(152, 24);
            this.m_InvalidFilter.Text = "Invalid Speaker (0)";
            this.m_InvalidFilter.Click += new EventHandler(this.OnFilter);

            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(6, 27);
            // 
            // m_Log
            // 
            this.m_Log.Name = "m_Log";
            this.m_Log.Size = new Size(18, 24);
            this.m_Log.Text = "...";

            // 
            // m_TSList
            // 
            this.m_TSList.Dock = DockStyle.Fill;
            this.m_TSList.FormattingEnabled = true;
            this.m_TSList.ItemHeight = 16;
            this.m_TSList.Location = new Point(0, 27);
            this.m_TSList.Name = "m_TSList";
            this.m_TSList.Size = new Size(830, 422);
            this.m_TSList.TabIndex = 1;
            this.m_TSList.DoubleClick += new EventHandler(this.OnItemDoubleClick);

            // 
            // TranslatedStringKeyProblemFinder
            // 
            this.AutoScaleDimensions = new SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(830, 449);
            this.Controls.Add(this.m_TSList);
            this.Controls.Add(this.m_Toolbar);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.Name = "TranslatedStringKeyProblemFinder";
            this.Text = "TranslatedKeyString Problem Finder";
            this.FormClosing += new FormClosingEventHandler(this.OnFormClosing);
            this.m_Toolbar.ResumeLayout(false);
            this.m_Toolbar.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Clicks are ignored while a scan runs. The list, the view and the counts are cleared on
        /// the UI thread before the new worker can add to them.
        /// </summary>
        private void OnRefreshClick (object sender, EventArgs e)
        {
            if(this.m_IsRefreshing == false)
            {
                this.m_TSProblemList.Clear();
                this.m_TSList.Items.Clear();
                this.m_SpeakerlessSpeakers = 0; this.m_InvalidSpeakers = 0;

                // The flag is already false here, so the earlier worker has reached its end; Join
                // waits until it has fully exited.
                if(this.m_RefreshThread != null)
                    this.m_RefreshThread.Join();

                Thread refreshThread = new Thread (new ThreadStart (RefreshProblems));
                this.m_RefreshThread = refreshThread;
                refreshThread.Name = "TranslatedStringKeyProblemFinder";

                this.m_IsRefreshing = true;
                this.m_RefreshThread.Start();
            }
        }

        /// <summary>
        /// CreatePanel runs first, then the editor form is fetched again from the plugin. The
        /// result replaces the form given to the constructor.
        /// </summary>
        private void OnItemDoubleClick (object sender, EventArgs e)
        {
            object selectedItem = this.m_TSList.SelectedItem;
            if(selectedItem != null)
            {
                TranslatedStringKeyPlugin tsKeyPlugin = AlnoTix.ToolFramework.Instance.ServiceManagerInstance
                    .GetService<PluginService>()
                    .GetPlugin<TranslatedStringKeyPlugin>();

                tsKeyPlugin.CreatePanel(sender);

                this.m_ParentForm = tsKeyPlugin.GetTranslatedStringKeyEditorForm();

                TSProblem problem = this.m_TSList.SelectedItem as TSProblem;
                if(problem != null)
                    this.m_ParentForm.CreateTranslatedStringKeyPanel(
                        problem.m_File,
                        problem.m_Key
                    );
            }
        }

        private void OnFormClosing (object sender, FormClosingEventArgs e)
        {
            // A user close is cancelled and the window hidden, so its list survives for reuse;
            // other close reasons close it normally.
            if(e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                this.Hide();
            }
        }

        /// <summary>
        /// CheckOnClick has already toggled the clicked button when this runs. The view is rebuilt
        /// from the full list with the new filter state, and the counts stay unchanged.
        /// </summary>
        private void OnFilter (object sender, EventArgs e)
        {
            this.m_TSList.SuspendLayout();

            m_TSList.Items.Clear();

            foreach(var problem in this.m_TSProblemList)
            {
                this.AddFormItem(problem);
            }

            this.m_TSList.ResumeLayout();
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose (bool disposing)
        {
            if(disposing)
            {
                // The finally block makes base disposal run even if disposing the components
                // throws.
                try
                {
                    if(components != null)
                        components.Dispose();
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

    }
}
