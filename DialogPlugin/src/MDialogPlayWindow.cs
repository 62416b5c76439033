/*
 * A play window that runs one dialog instance at a time through IDialogPluginInterface and shows
 * it live. It displays a read-only node graph centred on the current node, the speaker and spoken
 * text, numbered answer buttons and a history log. InitForDialog or SetInstance attaches an
 * instance; Play, Pause and Stop drive it, and OnInstanceChanged redraws everything whenever the
 * instance reports a change. StopInstance is the single teardown path for Stop, a natural end,
 * closing the window and Shutdown. The m_Stopping and m_Closing flags decide whether it saves the
 * variable set and whether later instances are accepted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace AlreRio
{
    public class MDialogPlayWindow : System.Windows.Forms.Form
    {
        private System.Windows.Forms.SplitContainer splitContainer1;
        protected IDialog m_Dialog;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox m_SpeakerName;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel m_PlayerChoicePanel;
        private System.Windows.Forms.SplitContainer splitContainer3;
        private VisualHint.SmartPropertyGrid.PropertyGrid m_NodeProperties;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton m_PlayButton;
        private MDialogNodeGraph m_DialogGraph;
        private System.Windows.Forms.ToolStripButton m_PauseButton;
        private System.Windows.Forms.ToolStripButton m_StopButton;
        private System.Windows.Forms.TabControl m_PropTabs;
        private System.Windows.Forms.TabPage m_BaiscProperties;
        private System.Windows.Forms.TabPage m_AdvancedProperties;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem playToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem playAdvancedToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem quitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem variablesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem variableSetEditorToolStripMenuItem;
        private System.Windows.Forms.TextBox m_HistoryBox;
        private System.Windows.Forms.Label m_CurrentSayText;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.Button m_ClearHistory;
        private System.ComponentModel.Container components;
        /// <summary>
        /// Assigned only by a successful InitForDialog. While it is null, Play, Play Advanced and
        /// Pause do nothing beyond their asserts.
        /// </summary>
        private IDialogPluginInterface m_Interface;
        private IDialogInstance m_Instance;
        /// <summary>
        /// Non-null only while StopInstance is waiting on RequestDialogStop.
        /// </summary>
        private IDialogInstance m_UnloadingInstance;
        private bool m_ResumeDialogWhenReady;
        private bool m_Closing;
        private bool m_Stopping;
        /// <summary>
        /// Name for saving the variable set, chosen in Play Advanced. An empty name means nothing
        /// is saved.
        /// </summary>
        private string m_SaveDialogFlagSetName;
        private IDialogInstance m_InitialInstance;

        public MDialogPlayWindow()
        {
            // If any step of construction throws, the form is disposed before the exception leaves
            // the constructor, so no half-built window is left holding handles.
            bool ok = false;
            try
            {
                //
                // Required for Windows Form Designer support
                //
                InitializeComponent();
                // InitDialogGraph must run after InitializeComponent, because it adds the graph to
                // splitContainer3 and registers a feel on m_NodeProperties, both of which are
                // created there.
                InitDialogGraph();

                m_Closing = false;
                m_Stopping = false;
                m_UnloadingInstance = null;
                m_InitialInstance = null;

                m_SaveDialogFlagSetName = "";

                ok = true;
            }
            finally {
                if (!ok) {
                    base.Dispose(true);
                }
            }
        }

        public void InitForDialog(IDialog dialog, IDialogPluginInterface inter)
        {
            // Once the window is closing, no new dialog is loaded.
            if (m_Closing)
                return;

            // Any running instance is stopped before the previous dialog is destroyed and a new
            // one is loaded. This leaves at most one instance attached to the window.
            if (m_Instance != null)
                StopInstance();

            if (inter != null)
                inter.ResetFlags();

            IDialog current = m_Dialog;
            if (current != null)
            {
                // The previous dialog's instance is destroyed and the graph is emptied before the
                // new dialog is loaded, so the nodes of two dialogs never mix.
                inter.DestroyDialogInstance(current);
                m_Dialog = null;
                m_DialogGraph.ClearNodes();
            }

            // The property grid's Tag holds the dialog being played.
            m_NodeProperties.Tag = dialog;
            m_Dialog = dialog;

            System.Diagnostics.Debug.Assert(inter != null, "Invalid interface!");

            IDialogInstance instance = inter.RequestDialogLoad(dialog);
            m_Instance = instance;

            if (instance == null)
            {
                System.Windows.Forms.MessageBox.Show(this, "Failed to instantiate dialog!", "Error!");
                // On a failed load the Play button is disabled, and m_Interface is not assigned on
                // this path.
                m_PlayButton.Enabled = false;
            }
            else
            {
                // The first instance is remembered so StopInstance can tell whether the instance
                // ending now is the one whose variable set should be saved.
                m_InitialInstance = instance;
                m_DialogGraph.AddNodesFromDialog(dialog);
                m_Interface = inter;
                // From here on, every state change of the instance reaches OnInstanceChanged.
                m_Instance.InstanceStateChanged += this.OnInstanceChanged;

                MDialogPlayerRenderer renderer = (MDialogPlayerRenderer)m_DialogGraph.GetCustomNodeGraphRenderer();
                renderer.SetInstance(m_Instance);

                // The game options editor starts hidden. SetSelectedDialogNode expects it to be
                // the first control on the Advanced tab.
                UserControl gameOptionsEditor = inter.CreateGameOptionsEditComponent();
                if (gameOptionsEditor != null)
                {
                    gameOptionsEditor.Location = new Point(3, 3);
                    gameOptionsEditor.Dock = DockStyle.Fill;
                    gameOptionsEditor.Visible = false;
                    m_AdvancedProperties.Controls.Add(gameOptionsEditor);
                }

                // An instance loaded here is not started automatically. The user must press Play.
                m_ResumeDialogWhenReady = false;
            }
        }

        public void SetInstance(IDialogInstance inst)
        {
            // m_Instance is replaced before any check, so even a null argument drops the previous
            // reference. Unlike InitForDialog, a current instance is not stopped first.
            m_Instance = inst;
            if (inst == null)
            {
                System.Windows.Forms.MessageBox.Show(this, "Failed to instantiate dialog!", "Error!");
                m_PlayButton.Enabled = false;
            }
            else
            {
                m_NodeProperties.Tag = inst.Dialog;

                // If the window is closing or the user pressed Stop, the new instance is not
                // attached. It is stopped right away, and only the Stop path rebuilds the graph so
                // it still shows the dialog.
                if (!m_Closing && !m_Stopping)
                {
                    // Layout is locked while nodes are rebuilt, so the graph is laid out once and
                    // not after every added node.
                    m_DialogGraph.LockLayout();
                    m_DialogGraph.ClearNodes();
                    m_DialogGraph.AddNodesFromDialog(inst.Dialog);

                    m_Instance.InstanceStateChanged += this.OnInstanceChanged;

                    MDialogPlayerRenderer renderer = (MDialogPlayerRenderer)m_DialogGraph.GetCustomNodeGraphRenderer();
                    renderer.SetInstance(m_Instance);

                    this.SetSelectedDialogNode(null);

                    System.Diagnostics.Debug.Assert(m_Interface != null, "No interface!");
                    // A newly supplied instance that is already running is paused, so the user
                    // starts it with Play like any other run.
                    if (m_Instance.IsPlaying && !m_Instance.Paused)
                    {
                        m_Interface.PauseDialog(m_Instance);
                    }

                    m_PlayButton.Visible = true;
                    m_PauseButton.Visible = false;
                    m_StopButton.Visible = true;
                    // Calling the handler directly fills the speaker, text and answer list for the
                    // current node without waiting for the instance to raise a change.
                    OnInstanceChanged(null, null);

                    // The window title shows the path of the dialog being played.
                    this.Text = "Playing - " + m_Instance.Dialog.FilePath;

                    m_DialogGraph.UnlockLayout();
                }
                else
                {
                    if (m_Stopping)
                    {
                        m_DialogGraph.LockLayout();
                        m_DialogGraph.ClearNodes();
                        m_DialogGraph.AddNodesFromDialog(inst.Dialog);

                        m_PlayButton.Visible = true;
                        m_PauseButton.Visible = false;
                        m_StopButton.Visible = false;
                        OnInstanceChanged(null, null);

                        m_DialogGraph.UnlockLayout();
                    }

                    // m_Instance now points at the rejected instance, so StopInstance asks for
                    // this instance to be stopped. Because m_Stopping or m_Closing is set, the
                    // variable set is not saved.
                    StopInstance();
                }
            }
        }

        public IDialogInstance Instance
        {
            get { return m_Instance; }
        }

        public IDialogInstance UnloadingInstance
        {
            get { return m_UnloadingInstance; }
        }

        public void Shutdown()
        {
            // Shutdown does not set m_Closing. A run whose save name is set can therefore still
            // save its variable set here, as long as Stop was not pressed.
            if (m_Instance != null && m_Interface != null)
            {
                StopInstance();
            }
        }

        /// <summary>
        /// Disposes the component container only when one exists.
        /// </summary>
        private void DisposeComponents()
        {
            System.ComponentModel.Container container = components;
            if (container != null)
            {
                container.Dispose();
            }
        }

        /// <summary>
        /// Builds the fixed layout. The upper split holds the graph area and the
        /// Properties/Advanced tabs, and the lower split has a fixed speaker box beside the
        /// Dialogue and History tabs. Pause and Stop start hidden, and the graph itself is added
        /// later by InitDialogGraph.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MDialogPlayWindow));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer3 = new System.Windows.Forms.SplitContainer();
            this.m_PropTabs = new System.Windows.Forms.TabControl();
            this.m_BaiscProperties = new System.Windows.Forms.TabPage();
            this.m_NodeProperties = new VisualHint.SmartPropertyGrid.PropertyGrid();
            this.m_AdvancedProperties = new System.Windows.Forms.TabPage();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.m_SpeakerName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.panel1 = new System.Windows.Forms.Panel();
            this.m_PlayerChoicePanel = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.m_CurrentSayText = new System.Windows.Forms.Label();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.m_ClearHistory = new System.Windows.Forms.Button();
            this.m_HistoryBox = new System.Windows.Forms.TextBox();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.m_PlayButton = new System.Windows.Forms.ToolStripButton();
            this.m_PauseButton = new System.Windows.Forms.ToolStripButton();
            this.m_StopButton = new System.Windows.Forms.ToolStripButton();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.playToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.playAdvancedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.quitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.variablesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.variableSetEditorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).BeginInit();
            this.splitContainer3.Panel2.SuspendLayout();
            this.splitContainer3.SuspendLayout();
            this.m_PropTabs.SuspendLayout();
            this.m_BaiscProperties.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_NodeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 49);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer3);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer1.Size = new System.Drawing.Size(1237, 649);
            this.splitContainer1.SplitterDistance = 357;
            this.splitContainer1.SplitterWidth = 6;
            this.splitContainer1.TabIndex = 0;
            this.splitContainer1.TabStop = false;
            // 
            // splitContainer3
            // 
            this.splitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer3.Location = new System.Drawing.Point(0, 0);
            this.splitContainer3.Name = "splitContainer3";
            // 
            // splitContainer3.Panel2
            // 
            this.splitContainer3.Panel2.Controls.Add(this.m_PropTabs);
            this.splitContainer3.Size = new System.Drawing.Size(1233, 353);
            this.splitContainer3.SplitterDistance = 897;
            this.splitContainer3.TabIndex = 0;
            // 
            // m_PropTabs
            // 
            this.m_PropTabs.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            this.m_PropTabs.Controls.Add(this.m_BaiscProperties);
            this.m_PropTabs.Controls.Add(this.m_AdvancedProperties);
            this.m_PropTabs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_PropTabs.Location = new System.Drawing.Point(0, 0);
            this.m_PropTabs.Multiline = true;
            this.m_PropTabs.Name = "m_PropTabs";
            this.m_PropTabs.SelectedIndex = 0;
            this.m_PropTabs.Size = new System.Drawing.Size(332, 353);
            this.m_PropTabs.TabIndex = 0;
            // 
            // m_BaiscProperties
            // 
            this.m_BaiscProperties.Controls.Add(this.m_NodeProperties);
            this.m_BaiscProperties.Location = new System.Drawing.Point(4, 4);
            this.m_BaiscProperties.Name = "m_BaiscProperties";
            this.m_BaiscProperties.Padding = new System.Windows.Forms.Padding(3);
            this.m_BaiscProperties.Size = new System.Drawing.Size(324, 327);
            this.m_BaiscProperties.TabIndex = 0;
            this.m_BaiscProperties.Text = "Properties";
            this.m_BaiscProperties.UseVisualStyleBackColor = true;
            // 
            // m_NodeProperties
            // 
            this.m_NodeProperties.AutoScroll = true;
            this.m_NodeProperties.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_NodeProperties.CommentsHeight = 80;
            this.m_NodeProperties.CommentsVisibility = true;
            this.m_NodeProperties.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_NodeProperties.Location = new System.Drawing.Point(3, 3);
            this.m_NodeProperties.Name = "m_NodeProperties";
            this.m_NodeProperties.PropertyLabelBackColor = System.Drawing.SystemColors.Window;
            this.m_NodeProperties.PropertyValueBackColor = System.Drawing.SystemColors.Window;
            this.m_NodeProperties.Size = new System.Drawing.Size(318, 321);
            this.m_NodeProperties.TabIndex = 0;
            this.m_NodeProperties.Text = "propertyGrid1";
            // 
            // m_AdvancedProperties
            // 
            this.m_AdvancedProperties.Location = new System.Drawing.Point(4, 4);
            this.m_AdvancedProperties.Name = "m_AdvancedProperties";
            this.m_AdvancedProperties.Padding = new System.Windows.Forms.Padding(3);
            this.m_AdvancedProperties.Size = new System.Drawing.Size(324, 327);
            this.m_AdvancedProperties.TabIndex = 1;
            this.m_AdvancedProperties.Text = "Advanced";
            this.m_AdvancedProperties.UseVisualStyleBackColor = true;
            // 
            // splitContainer2
            // 
            this.splitContainer2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer2.IsSplitterFixed = true;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.m_SpeakerName);
            this.splitContainer2.Panel1.Controls.Add(this.label1);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.BackColor = System.Drawing.SystemColors.Control;
            this.splitContainer2.Panel2.Controls.Add(this.tabControl1);
            this.splitContainer2.Size = new System.Drawing.Size(1237, 286);
            this.splitContainer2.SplitterDistance = 157;
            this.splitContainer2.SplitterWidth = 6;
            this.splitContainer2.TabIndex = 4;
            this.splitContainer2.TabStop = false;
            // 
            // m_SpeakerName
            // 
            this.m_SpeakerName.Location = new System.Drawing.Point(6, 23);
            this.m_SpeakerName.Name = "m_SpeakerName";
            this.m_SpeakerName.ReadOnly = true;
            this.m_SpeakerName.Size = new System.Drawing.Size(144, 20);
            this.m_SpeakerName.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(50, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Speaker:";
            // 
            // tabControl1
            // 
            this.tabControl1.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(1070, 282);
            this.tabControl1.TabIndex = 5;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.panel1);
            this.tabPage1.Location = new System.Drawing.Point(4, 4);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(1062, 256);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Dialogue";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.Controls.Add(this.m_PlayerChoicePanel);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1056, 250);
            this.panel1.TabIndex = 4;
            // 
            // m_PlayerChoicePanel
            // 
            this.m_PlayerChoicePanel.AutoScroll = true;
            this.m_PlayerChoicePanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_PlayerChoicePanel.Location = new System.Drawing.Point(0, 132);
            this.m_PlayerChoicePanel.Name = "m_PlayerChoicePanel";
            this.m_PlayerChoicePanel.Size = new System.Drawing.Size(1056, 118);
            this.m_PlayerChoicePanel.TabIndex = 6;
            // 
            // panel2
            // 
            this.panel2.AutoScroll = true;
            this.panel2.BackColor = System.Drawing.SystemColors.Control;
            this.panel2.Controls.Add(this.m_CurrentSayText);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1056, 93);
            this.panel2.TabIndex = 5;
            // 
            // m_CurrentSayText
            // 
            this.m_CurrentSayText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_CurrentSayText.Location = new System.Drawing.Point(0, 0);
            this.m_CurrentSayText.Name = "m_CurrentSayText";
            this.m_CurrentSayText.Size = new System.Drawing.Size(1056, 93);
            this.m_CurrentSayText.TabIndex = 1;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.m_ClearHistory);
            this.tabPage2.Controls.Add(this.m_HistoryBox);
            this.tabPage2.Location = new System.Drawing.Point(4, 4);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(1062, 256);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "History";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // m_ClearHistory
            // 
            this.m_ClearHistory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_ClearHistory.Location = new System.Drawing.Point(7, 225);
            this.m_ClearHistory.Name = "m_ClearHistory";
            this.m_ClearHistory.Size = new System.Drawing.Size(75, 23);
            this.m_ClearHistory.TabIndex = 1;
            this.m_ClearHistory.Text = "Clear";
            this.m_ClearHistory.UseVisualStyleBackColor = true;
            this.m_ClearHistory.Click += new System.EventHandler(this.m_ClearHistory_Click);
            // 
            // m_HistoryBox
            // 
            this.m_HistoryBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_HistoryBox.Location = new System.Drawing.Point(3, 3);
            this.m_HistoryBox.Multiline = true;
            this.m_HistoryBox.Name = "m_HistoryBox";
            this.m_HistoryBox.ReadOnly = true;
            this.m_HistoryBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.m_HistoryBox.Size = new System.Drawing.Size(1056, 215);
            this.m_HistoryBox.TabIndex = 0;
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_PlayButton,
            this.m_PauseButton,
            this.m_StopButton});
            this.toolStrip1.Location = new System.Drawing.Point(0, 24);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(1237, 25);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // m_PlayButton
            // 
            this.m_PlayButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_PlayButton.Image = ((System.Drawing.Image)(resources.GetObject("m_PlayButton.Image")));
            this.m_PlayButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_PlayButton.Name = "m_PlayButton";
            this.m_PlayButton.Size = new System.Drawing.Size(23, 22);
            this.m_PlayButton.Text = "toolStripButton1";
            this.m_PlayButton.ToolTipText = "Play Dialog";
            this.m_PlayButton.Click += new System.EventHandler(this.PlayButton_Click);
            // 
            // m_PauseButton
            // 
            this.m_PauseButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_PauseButton.Image = ((System.Drawing.Image)(resources.GetObject("m_PauseButton.Image")));
            this.m_PauseButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_PauseButton.Name = "m_PauseButton";
            this.m_PauseButton.Size = new System.Drawing.Size(23, 22);
            this.m_PauseButton.Text = "toolStripButton1";
            this.m_PauseButton.ToolTipText = "Pause Dialog";
            this.m_PauseButton.Visible = false;
            this.m_PauseButton.Click += new System.EventHandler(this.m_PauseButton_Click);
            // 
            // m_StopButton
            // 
            this.m_StopButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_StopButton.Image = ((System.Drawing.Image)(resources.GetObject("m_StopButton.Image")));
            this.m_StopButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_StopButton.Name = "m_StopButton";
            this.m_StopButton.Size = new System.Drawing.Size(23, 22);
            this.m_StopButton.Text = "toolStripButton1";
            this.m_StopButton.ToolTipText = "Stop Dialog";
            this.m_StopButton.Visible = false;
            this.m_StopButton.Click += new System.EventHandler(this.m_StopButton_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.viewToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1237, 24);
            this.menuStrip1.TabIndex = 1;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.playToolStripMenuItem,
            this.playAdvancedToolStripMenuItem,
            this.quitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // playToolStripMenuItem
            // 
            this.playToolStripMenuItem.Name = "playToolStripMenuItem";
            this.playToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.playToolStripMenuItem.Text = "Play";
            this.playToolStripMenuItem.Click += new System.EventHandler(this.playToolStripMenuItem_Click);
            // 
            // playAdvancedToolStripMenuItem
            // 
            this.playAdvancedToolStripMenuItem.Name = "playAdvancedToolStripMenuItem";
            this.playAdvancedToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.playAdvancedToolStripMenuItem.Text = "Play Advanced";
            this.playAdvancedToolStripMenuItem.Click += new System.EventHandler(this.playAdvancedToolStripMenuItem_Click);
            // 
            // quitToolStripMenuItem
            // 
            this.quitToolStripMenuItem.Name = "quitToolStripMenuItem";
            this.quitToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.quitToolStripMenuItem.Text = "Quit";
            this.quitToolStripMenuItem.Click += new System.EventHandler(this.quitToolStripMenuItem_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.variablesToolStripMenuItem,
            this.variableSetEditorToolStripMenuItem});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.viewToolStripMenuItem.Text = "View";
            // 
            // variablesToolStripMenuItem
            // 
            this.variablesToolStripMenuItem.Name = "variablesToolStripMenuItem";
            this.variablesToolStripMenuItem.Size = new System.Drawing.Size(169, 22);
            this.variablesToolStripMenuItem.Text = "Variables";
            // 
            // variableSetEditorToolStripMenuItem
            // 
            this.variableSetEditorToolStripMenuItem.Name = "variableSetEditorToolStripMenuItem";
            this.variableSetEditorToolStripMenuItem.Size = new System.Drawing.Size(169, 22);
            this.variableSetEditorToolStripMenuItem.Text = "Variable Set Editor";
            // 
            // MDialogPlayWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1237, 698);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.menuStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MDialogPlayWindow";
            this.Text = "Play window";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MDialogPlayWindow_FormClosing);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer3.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).EndInit();
            this.splitContainer3.ResumeLayout(false);
            this.m_PropTabs.ResumeLayout(false);
            this.m_BaiscProperties.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_NodeProperties)).EndInit();
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel1.PerformLayout();
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void PlayButton_Click(object sender, EventArgs e)
        {
            // Flags are reset before every plain play. The Play menu item does the same.
            IDialogPluginInterface inter = m_Interface;
            if (inter != null) {
                inter.ResetFlags();
            }

            this.DoPlay();
        }


        private void DoPlay()
        {
            // A new instance is loaded only when none exists, for example after a stop. An
            // existing paused instance is resumed instead.
            this.ReCreateInstance(false);

            IDialogInstance instance;
            System.Diagnostics.Debug.Assert((m_Instance != null && m_Interface != null), "Nullptrs found!");

            instance = m_Instance;
            if (instance != null && m_Interface != null)
            {
                // StartDialog is called only when the instance is paused. A running instance is
                // left as it is.
                if (instance.Paused) 
                {
                    m_Interface.StartDialog(m_Instance);
                }

                // Answer buttons built while the instance was not playing were created disabled;
                // they are turned on here.
                this.EnableQuestions();

                m_PlayButton.Visible = false;
                // Both play menu items stay disabled while running. Pause re-enables only plain
                // Play, and Play Advanced comes back only after StopInstance.
                playAdvancedToolStripMenuItem.Enabled = false;
                playToolStripMenuItem.Enabled = false;
                m_PauseButton.Visible = true;
                m_StopButton.Visible = true;
                // Clearing m_Stopping lets the next instance delivered through SetInstance attach
                // normally instead of being stopped.
                m_Stopping = false;
            }
        }


        private void ReCreateInstance(bool startPaused)
        {
            // Does nothing when an instance already exists or there is no interface. After a
            // failed load m_Instance stays null, and DoPlay then skips the rest.
            if (m_Interface != null && m_Instance == null) {
                System.Diagnostics.Debug.Assert(m_Dialog != null, "No dialog set!");
                IDialogInstance instance = m_Interface.RequestDialogLoad(m_Dialog);
                m_Instance = instance;
                if (instance == null)
                    return;
                // The paused state is set from the argument before the handler is attached. DoPlay
                // always passes false.
                instance.Paused = startPaused;
                m_Instance.InstanceStateChanged += this.OnInstanceChanged;

                MDialogPlayerRenderer renderer = (MDialogPlayerRenderer)m_DialogGraph.GetCustomNodeGraphRenderer();
                renderer.SetInstance(m_Instance);

                // Answer buttons left from the previous instance are removed.
                m_PlayerChoicePanel.Controls.Clear();

                // A freshly loaded instance may report its first state change while paused. This
                // flag makes OnInstanceChanged start it then, one time only.
                m_ResumeDialogWhenReady = true;
                // The new instance becomes the one whose natural end triggers the variable set
                // save.
                m_InitialInstance = m_Instance;
            }
        }

        private void InitDialogGraph()
        {
            m_Instance = (null);
            m_Interface = (null);
            m_Dialog = (null);
            m_ResumeDialogWhenReady = false;
            m_Closing = false;
            m_Stopping = false;

            m_DialogGraph = (new MDialogNodeGraph());
            this.m_DialogGraph.Dock = DockStyle.Fill;

            this.m_DialogGraph.DragElement = (null);
            this.m_DialogGraph.FocusElement = (null);
            this.m_DialogGraph.HoverElement = (null);

            this.m_DialogGraph.Location = new System.Drawing.Point(0, 0);
            this.m_DialogGraph.Name = "m_DialogGraph";
            this.m_DialogGraph.ReadOnly = false;
            this.m_DialogGraph.Size = new System.Drawing.Size(897, 395);
            this.m_DialogGraph.TabIndex = 1;
            this.m_DialogGraph.Text = "mDialogNodeGraph1";
            this.splitContainer3.Panel1.Controls.Add(this.m_DialogGraph);

            this.m_DialogGraph.Init();

            // The property grid is given MFlagCollectionFeel under the name "FlagCollection".
            this.m_NodeProperties.RegisterFeel("FlagCollection", new MFlagCollectionFeel(m_NodeProperties));

            // Focus changes in the graph decide which node the property grid shows.
            this.m_DialogGraph.FocusChanged += this.OnDialogGraphFocusChange;
            this.m_DialogGraph.ReadOnly = true;
            this.m_DialogGraph.AllowElementDragging = false;
            // The graph is read-only in this window. The custom renderer is installed last,
            // because every later GetCustomNodeGraphRenderer cast relies on it.
            this.m_DialogGraph.SetCustomNodeGraphRenderer(new MDialogPlayerRenderer());
        }

        private void m_PauseButton_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Debug.Assert((m_Instance != null && m_Interface != null), "Nullptrs found!");
            IDialogInstance instance = m_Instance;
            if (instance != null) {
                IDialogPluginInterface inter = m_Interface;
                if (inter != null) {
                    inter.PauseDialog(instance);
                    // Pause re-enables only the plain Play menu item; Play Advanced stays disabled
                    // until the run is stopped.
                    m_PlayButton.Visible = (true);
                    playToolStripMenuItem.Enabled = true;
                    m_PauseButton.Visible = (false);
                    m_StopButton.Visible = (true);
                }
            }
        }

        private void m_StopButton_Click(object sender, EventArgs e)
        {
            // m_Stopping is set before StopInstance, so a user stop skips the variable set save
            // and rejects instances arriving afterwards.
            m_Stopping = true;
            this.StopInstance();
        }

        private void OnInstanceChanged(object sender, EventArgs e)
        {
            // This handler is also called directly with null arguments from SetInstance. sender
            // and e are not read.
            IDialogInstance inst = m_Instance;
            if (inst != null)
            {
                // When the instance reports that it has ended, the run is torn down as if stopped,
                // but m_Stopping stays false. This lets StopInstance save the variable set.
                if (inst.HasEnded)
                {
                    this.StopInstance();
                    m_DialogGraph.Refresh();
                }
                else
                {
                    // Resume happens once: the flag is reset before StartDialog, so a later pause
                    // by the user is not undone by the next state change.
                    if (inst.Paused && m_ResumeDialogWhenReady)
                    {
                        m_ResumeDialogWhenReady = false;
                        m_Interface.StartDialog(m_Instance);
                    }

                    // The display name is used both in the speaker box and as the prefix of the
                    // history line.
                    string displayName = m_Interface.GetDisplayNameForSpeaker(inst.GetCurrentSpeaker());
                    m_SpeakerName.Text = displayName;

                    List<string> questions = new List<string>();
                    // The answer list is rebuilt on every change, so the buttons always match the
                    // current node.
                    inst.GetQuestionList(questions);
                    this.SetupQuestions(questions);

                    string uuid = inst.CurrentNode;
                    // The node is looked up in the instance's own dialog. An unknown UUID leaves
                    // the view where it is.
                    MDialogNode node = inst.Dialog.GetNodeByUUID(uuid);
                    if (node != null) {
                        m_DialogGraph.CenterOnNode(node);
                    }

                    // When DisplayText is false, the text label and the history keep their
                    // previous content.
                    if (inst.DisplayText)
                    {
                        string sceneryText = inst.GetSpeakerText();
                        m_CurrentSayText.Text = sceneryText;
                        // An empty speaker text shows a placeholder, but the history log still
                        // records the raw, possibly empty, text.
                        if (string.IsNullOrEmpty(m_CurrentSayText.Text))
                        {
                            m_CurrentSayText.Text = "NO VALID TEXT FOUND";
                        }

                        m_HistoryBox.AppendText(displayName + ":\t" + sceneryText + Environment.NewLine);
                    }

                    m_DialogGraph.Refresh();
                }
            }
        }

        private void OnQuestionSelected(object sender, EventArgs e)
        {
            if (m_Interface != null)
            {
                // The choice is written to the history before it is sent to the instance.
                m_HistoryBox.AppendText("****\t\tSelected: " + ((Button)sender).Text + Environment.NewLine);
                // Tag holds the zero-based answer index set in SetupQuestions. The button label
                // shows it one-based, so "1.Yes" selects index 0.
                int index = (int)((Control)sender).Tag;
                m_Instance.SelectAnswer(index);
            }
        }

        private void SetupQuestions(List<string> questions)
        {
            this.m_PlayerChoicePanel.Controls.Clear();
            if (questions != null)
            {
                Size clientSz = m_PlayerChoicePanel.ClientSize;
                int y = 2;
                int idx = 0;
                // Buttons span the client width minus 4, leaving a 2-pixel margin on each side. A
                // 300-pixel-wide panel gives 296-pixel buttons starting at x = 2.
                int width = clientSz.Width - 4;
                foreach (string q in questions)
                {
                    Button btn = new Button();
                    // Null clears the panel and adds no buttons, which is how StopInstance empties
                    // the choices.
                    btn.Text = (idx + 1) + "." + q;
                    btn.TextAlign = ContentAlignment.MiddleCenter;
                    // Only the height of a new button's default bounds is kept; x, y and width are
                    // replaced.
                    Rectangle rect = btn.Bounds;
                    rect = new Rectangle(2, y, width, rect.Height);
                    btn.Bounds = rect;
                    btn.Click += this.OnQuestionSelected;
                    btn.Tag = idx;
                    // Answers stay disabled while the instance is not playing. EnableQuestions
                    // turns them on when Play is pressed.
                    btn.Enabled = m_Instance.IsPlaying;
                    rect = btn.Bounds;
                    // Buttons are stacked top to bottom with a 4-pixel gap and a 2-pixel margin.
                    // With 23-pixel buttons they sit at y = 2, 29, 56.
                    y += rect.Height + 4;
                    this.m_PlayerChoicePanel.Controls.Add(btn);
                    ++idx;
                }
            }
        }

        private void StopInstance()
        {
            System.Diagnostics.Debug.Assert(m_Instance != null, "Instance is nullptr");
            System.Diagnostics.Debug.Assert(m_Interface != null, "Interface is nullptr");

            // The controls return to the stopped state: Play shown, both menu items enabled, and
            // Pause and Stop hidden.
            this.m_PlayButton.Visible = (true);
            playToolStripMenuItem.Enabled = true;
            playAdvancedToolStripMenuItem.Enabled = true;
            this.m_PauseButton.Visible = (false);
            this.m_StopButton.Visible = (false);
            this.m_SpeakerName.Text = "";
            this.SetupQuestions(null);
            // A separator line in the history marks where each run ended.
            m_HistoryBox.AppendText("***********************STOPPING***********************" + Environment.NewLine);

            m_CurrentSayText.Text = "";

            IDialogInstance instance = m_Instance;
            // UnloadingInstance is exposed while RequestDialogStop runs, so callers can tell which
            // instance is being torn down. It is cleared again once the stop request returns.
            m_UnloadingInstance = instance;

            // The variable set is saved only when playback ends on its own (not Stop, not closing)
            // and the instance is still the one created by InitForDialog or ReCreateInstance.
            // Otherwise the pending save name is kept for a later run.
            if (!m_Stopping && !m_Closing && instance == m_InitialInstance)
            {
                if (m_SaveDialogFlagSetName != null && m_SaveDialogFlagSetName.Length != 0)
                    m_Interface.SaveDialogVariableSet(m_Instance.Dialog, m_SaveDialogFlagSetName, null, null);

                // The save name and the initial instance are cleared, so a later run saves only if
                // a new name is chosen.
                m_SaveDialogFlagSetName = "";
                m_InitialInstance = null;
            }

            // m_Instance is cleared before RequestDialogStop. A state change raised during the
            // stop then finds no instance in OnInstanceChanged, so it cannot re-enter
            // StopInstance.
            m_Instance = null;
            this.m_PlayerChoicePanel.Controls.Clear();
            m_ResumeDialogWhenReady = false;

            if (instance != null)
            {
                IDialogPluginInterface inter = m_Interface;
                if (inter != null)
                {
                    inter.RequestDialogStop(instance);
                }
            }

            m_UnloadingInstance = null;
            // The renderer is detached only after the stop request has returned.
            MDialogPlayerRenderer renderer = (MDialogPlayerRenderer)this.m_DialogGraph.GetCustomNodeGraphRenderer();
            renderer.SetInstance(null);
        }

        private void MDialogPlayWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            // m_Closing is set first, so StopInstance skips saving and SetInstance refuses any
            // instance delivered during shutdown.
            m_Closing = true;
            // Closing is never cancelled; a running instance is just stopped on the way out.
            if (m_Instance != null && m_Interface != null)
            {
                this.StopInstance();
            }
        }

        private void OnDialogGraphFocusChange(object sender, NodeGraph.FocusEventArgs e)
        {
            Array selectedNodes;

            // The focus element is either a single node or a NodeSelection. Anything else,
            // including nothing, ends up as null.
            NodeGraph.Node node = e.FocusElement as NodeGraph.Node;

            if (node == null)
            {
                NodeGraph.NodeSelection sel = e.FocusElement as NodeGraph.NodeSelection;
                if (sel != null)
                {
                    selectedNodes = sel.Nodes;
                    // A multi-node selection counts as no selection. Only a single selected node
                    // is shown in the property grid.
                    if (selectedNodes != null && selectedNodes.Length == 1)
                    {
                        node = selectedNodes.GetValue(0) as NodeGraph.Node;
                    }
                }
            }

            // A focused node that is not an MDialogNode also clears the property grid.
            this.SetSelectedDialogNode(node as MDialogNode);
        }

        private void SetSelectedDialogNode(MDialogNode dialogNode)
        {
            // This is the node shown until now, if the grid holds node properties.
            var shownProperties = m_NodeProperties.SelectedObject as INodeProperties;

            if (shownProperties != null)
            {
                var node = shownProperties.ParentDialogNode;
                // The previously shown node is told it lost focus, except when the same node is
                // selected again.
                if (node != null && node != dialogNode)
                    node.OnLosefocus();
            }

            if (dialogNode != null)
            {
                Attribute[] arr = new Attribute[1];
                arr[0] = new ReadOnlyAttribute(true);

                // A read-only attribute is added to the node's properties so the grid cannot
                // change node data while it is playing.
                TypeDescriptor.AddAttributes(dialogNode.Properties, arr);
                m_NodeProperties.SelectedObject = (dialogNode.Properties);

                // The first control on the Advanced tab is expected to be the game options editor.
                // Any other control type is ignored by the cast.
                if (m_AdvancedProperties.Controls.Count != 0)
                {
                    var editor = m_AdvancedProperties.Controls[0] as MGameOptionsEditComponent;
                    if (editor != null)
                    {
                        editor.InitComponentForNode(dialogNode);
                        // The editor is filled for the new node and locked, so it cannot edit
                        // while playing.
                        editor.ReadOnly = (true);
                    }
                }
            }
            else
            {
                m_NodeProperties.SelectedObject = (null);

                if (m_AdvancedProperties.Controls.Count != 0)
                {
                    var editor = m_AdvancedProperties.Controls[0] as MGameOptionsEditComponent;
                    if (editor != null)
                    {
                        // With no node selected, only the editor is hidden; its contents are left
                        // as they were.
                        editor.Visible = (false);
                    }
                }
            }
        }

        private void EnableQuestions()
        {
            // Every control in the panel is enabled, since SetupQuestions puts only answer buttons
            // there.
            foreach (Control current in this.m_PlayerChoicePanel.Controls)
            {
                current.Enabled = true;
            }
        }

        private void quitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void playToolStripMenuItem_Click(object sender, EventArgs e)
        {
            IDialogPluginInterface inter = m_Interface;
            if (inter != null) {
                inter.ResetFlags();
            }

            this.DoPlay();
        }

        private void playAdvancedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            IDialogPluginInterface inter = m_Interface;
            if (inter != null) {
                inter.ResetFlags();
            }

            using (MAdvancedDialogPlayWindow dlg = new MAdvancedDialogPlayWindow())
            {
                // The options dialog gets the current dialog and interface. If it is cancelled,
                // the only effect is the flag reset above.
                dlg.InitForDialog(m_Dialog, m_Interface);
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // DoPlay creates the instance first, because flag sets are activated on
                    // m_Instance and it is null after a stop.
                    this.DoPlay();
                    // ActiveSets is a ';'-separated list. Each entry is trimmed, and blank entries
                    // are skipped, so "a; ;b;" activates "a" and "b".
                    char[] spl = new char[] { ';' };
                    string[] split = dlg.ActiveSets.Split(spl);

                    // Flags are reset again after DoPlay and before the chosen sets are applied,
                    // so only the sets listed in the dialog are active.
                    m_Interface.ResetFlags();
                    for (int i = 0; i < split.Length; ++i)
                    {
                        string active = split[i].Trim();
                        if (!string.IsNullOrEmpty(active))
                        {
                            m_Interface.ActivateFlagSetForDialog(m_Instance, active);
                        }
                    }

                    // The name is read after playback starts. StopInstance later saves the
                    // variable set under it when this run ends by itself.
                    m_SaveDialogFlagSetName = dlg.GetSaveDest();
                }
            }
        }

        private void m_ClearHistory_Click(object sender, EventArgs e)
        {
            m_HistoryBox.Clear();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.DisposeComponents();
                }
                finally
                {
                    // The base disposal runs even if disposing the components throws.
                    base.Dispose(true);
                }
            }
            else
            {
                // The finalizer path passes false to the base class and does not touch the
                // components.
                base.Dispose(false);
            }
        }
    }
}
