namespace KeywordPlugin
{
    partial class KeywordMainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    ReleaseResources();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.chkAutoImport = new System.Windows.Forms.CheckBox();
            this.txtNewNode = new System.Windows.Forms.TextBox();
            this.btnAddNode = new System.Windows.Forms.Button();
            this.cmsRightClick = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmsiDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsiRename = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.cmsiExport = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsiExportAsGlobalNode = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsiExportAsStoryNode = new System.Windows.Forms.ToolStripMenuItem();
            this.idLabel = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnAddText = new System.Windows.Forms.Button();
            this.gbNode = new System.Windows.Forms.GroupBox();
            this.lblAi = new System.Windows.Forms.Label();
            this.txtAiPersonas = new KeywordPlugin.KeywordMainForm.EditAIListTextBox(this);
            this.lblOwner = new System.Windows.Forms.Label();
            this.lblDisp = new System.Windows.Forms.Label();
            this.txtDisplayedKeyword = new System.Windows.Forms.TextBox();
            this.cbbOwner = new System.Windows.Forms.ComboBox();
            this.cbLastKeyword = new System.Windows.Forms.CheckBox();
            this.cbShowAtStart = new System.Windows.Forms.CheckBox();
            this.gbGlobal = new System.Windows.Forms.GroupBox();
            this.scActionsConditions = new System.Windows.Forms.SplitContainer();
            this.btnEditVisualActions = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.scGlobalActions = new ScintillaNET.Scintilla();
            this.btnEditVisualConditions = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.scGlobalConditions = new ScintillaNET.Scintilla();
            this.cbVoice = new System.Windows.Forms.CheckBox();
            this.cbPlayGreeting = new System.Windows.Forms.CheckBox();
            this.btnShowAll = new System.Windows.Forms.Button();
            this.btnHideAll = new System.Windows.Forms.Button();
            this.msMainMenu = new System.Windows.Forms.MenuStrip();
            this.tsmiDialog = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiNew = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSave = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSaveAsTemplate = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiRecentFiles = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiFixUUIDS = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiImportNodes = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiExportNode = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiImportGlobalNodes = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiExportAsGlobalNode = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiImportStoryNodes = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiExportAsStoryNode = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiFindText = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSpeakerNames = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiNames = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.pnlNodeView = new System.Windows.Forms.Panel();
            this.tsProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.tsStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.ssMain = new System.Windows.Forms.StatusStrip();
            this.cmsRightClick.SuspendLayout();
            this.panel1.SuspendLayout();
            this.gbNode.SuspendLayout();
            this.gbGlobal.SuspendLayout();
            this.scActionsConditions.Panel1.SuspendLayout();
            this.scActionsConditions.Panel2.SuspendLayout();
            this.scActionsConditions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.scGlobalActions)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.scGlobalConditions)).BeginInit();
            this.msMainMenu.SuspendLayout();
            this.ssMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkAutoImport
            // 
            this.chkAutoImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkAutoImport.AutoSize = true;
            this.chkAutoImport.Location = new System.Drawing.Point(8, 171);
            this.chkAutoImport.Name = "chkAutoImport";
            this.chkAutoImport.Size = new System.Drawing.Size(142, 17);
            this.chkAutoImport.TabIndex = 7;
            this.chkAutoImport.Text = "Auto import global nodes";
            this.chkAutoImport.UseVisualStyleBackColor = true;
            this.chkAutoImport.Click += new System.EventHandler(this.OnChkAutoImportClick);
            // 
            // txtNewNode
            // 
            this.txtNewNode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtNewNode.Location = new System.Drawing.Point(8, 194);
            this.txtNewNode.Name = "txtNewNode";
            this.txtNewNode.Size = new System.Drawing.Size(159, 20);
            this.txtNewNode.TabIndex = 2;
            this.txtNewNode.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnTxtNewNodeKeyUp);
            // 
            // btnAddNode
            // 
            this.btnAddNode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddNode.Location = new System.Drawing.Point(173, 192);
            this.btnAddNode.Name = "btnAddNode";
            this.btnAddNode.Size = new System.Drawing.Size(39, 23);
            this.btnAddNode.TabIndex = 3;
            this.btnAddNode.Text = "Add";
            this.btnAddNode.UseVisualStyleBackColor = true;
            this.btnAddNode.Click += new System.EventHandler(this.OnBtnAddNodeClick);
            // 
            // cmsRightClick
            // 
            this.cmsRightClick.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmsiDelete,
            this.cmsiRename,
            this.toolStripSeparator4,
            this.cmsiExport,
            this.cmsiExportAsGlobalNode,
            this.cmsiExportAsStoryNode});
            this.cmsRightClick.Name = "contextMenuStrip1";
            this.cmsRightClick.Size = new System.Drawing.Size(191, 120);
            // 
            // cmsiDelete
            // 
            this.cmsiDelete.Name = "cmsiDelete";
            this.cmsiDelete.Size = new System.Drawing.Size(190, 22);
            this.cmsiDelete.Text = "Delete";
            this.cmsiDelete.Click += new System.EventHandler(this.OnTsmiDeleteClick);
            // 
            // cmsiRename
            // 
            this.cmsiRename.Name = "cmsiRename";
            this.cmsiRename.Size = new System.Drawing.Size(190, 22);
            this.cmsiRename.Text = "Rename...";
            this.cmsiRename.Click += new System.EventHandler(this.OnTsmiRenameClick);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(187, 6);
            // 
            // cmsiExport
            // 
            this.cmsiExport.Name = "cmsiExport";
            this.cmsiExport.Size = new System.Drawing.Size(190, 22);
            this.cmsiExport.Text = "Export";
            this.cmsiExport.Click += new System.EventHandler(this.OnTsmiExportClick);
            // 
            // cmsiExportAsGlobalNode
            // 
            this.cmsiExportAsGlobalNode.Name = "cmsiExportAsGlobalNode";
            this.cmsiExportAsGlobalNode.Size = new System.Drawing.Size(190, 22);
            this.cmsiExportAsGlobalNode.Text = "Export as Global Node";
            this.cmsiExportAsGlobalNode.Click += new System.EventHandler(this.OnTsmiExportAsGlobalNodeClick);
            // 
            // cmsiExportAsStoryNode
            // 
            this.cmsiExportAsStoryNode.Name = "cmsiExportAsStoryNode";
            this.cmsiExportAsStoryNode.Size = new System.Drawing.Size(190, 22);
            this.cmsiExportAsStoryNode.Text = "Export as Story Node";
            this.cmsiExportAsStoryNode.Click += new System.EventHandler(this.OnTsmiExportAsStoryNodeClick);
            // 
            // idLabel
            // 
            this.idLabel.AutoSize = true;
            this.idLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.idLabel.Location = new System.Drawing.Point(5, 14);
            this.idLabel.Name = "idLabel";
            this.idLabel.Size = new System.Drawing.Size(23, 17);
            this.idLabel.TabIndex = 1;
            this.idLabel.Text = "ID";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.Controls.Add(this.gbGlobal);
            this.panel1.Controls.Add(this.gbNode);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 24);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(984, 230);
            this.panel1.TabIndex = 2;
            // 
            // btnAddText
            // 
            this.btnAddText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddText.Location = new System.Drawing.Point(6, 142);
            this.btnAddText.Name = "btnAddText";
            this.btnAddText.Size = new System.Drawing.Size(75, 23);
            this.btnAddText.TabIndex = 7;
            this.btnAddText.Text = "Add Text";
            this.btnAddText.UseVisualStyleBackColor = true;
            this.btnAddText.Click += new System.EventHandler(this.OnBtnAddTextClick);
            // 
            // gbNode
            // 
            this.gbNode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbNode.Controls.Add(this.scActionsConditions);
            this.gbNode.Controls.Add(this.lblAi);
            this.gbNode.Controls.Add(this.txtAiPersonas);
            this.gbNode.Controls.Add(this.lblOwner);
            this.gbNode.Controls.Add(this.lblDisp);
            this.gbNode.Controls.Add(this.txtDisplayedKeyword);
            this.gbNode.Controls.Add(this.cbbOwner);
            this.gbNode.Controls.Add(this.idLabel);
            this.gbNode.Controls.Add(this.cbLastKeyword);
            this.gbNode.Controls.Add(this.cbShowAtStart);
            this.gbNode.Location = new System.Drawing.Point(3, 3);
            this.gbNode.Name = "gbNode";
            this.gbNode.Size = new System.Drawing.Size(753, 222);
            this.gbNode.TabIndex = 19;
            this.gbNode.TabStop = false;
            this.gbNode.Text = "Node";
            // 
            // lblAi
            // 
            this.lblAi.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAi.AutoSize = true;
            this.lblAi.Location = new System.Drawing.Point(472, 84);
            this.lblAi.Name = "lblAi";
            this.lblAi.Size = new System.Drawing.Size(20, 13);
            this.lblAi.TabIndex = 16;
            this.lblAi.Text = "AI:";
            // 
            // txtAiPersonas
            // 
            this.txtAiPersonas.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtAiPersonas.Location = new System.Drawing.Point(498, 81);
            this.txtAiPersonas.Name = "txtAiPersonas";
            this.txtAiPersonas.ReadOnly = true;
            this.txtAiPersonas.Size = new System.Drawing.Size(249, 20);
            this.txtAiPersonas.TabIndex = 15;
            // 
            // lblOwner
            // 
            this.lblOwner.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblOwner.AutoSize = true;
            this.lblOwner.Location = new System.Drawing.Point(472, 57);
            this.lblOwner.Name = "lblOwner";
            this.lblOwner.Size = new System.Drawing.Size(41, 13);
            this.lblOwner.TabIndex = 14;
            this.lblOwner.Text = "Owner:";
            // 
            // lblDisp
            // 
            this.lblDisp.AutoSize = true;
            this.lblDisp.Location = new System.Drawing.Point(6, 32);
            this.lblDisp.Name = "lblDisp";
            this.lblDisp.Size = new System.Drawing.Size(76, 13);
            this.lblDisp.TabIndex = 13;
            this.lblDisp.Text = "Displayed text:";
            // 
            // txtDisplayedKeyword
            // 
            this.txtDisplayedKeyword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDisplayedKeyword.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtDisplayedKeyword.Location = new System.Drawing.Point(6, 49);
            this.txtDisplayedKeyword.Multiline = true;
            this.txtDisplayedKeyword.Name = "txtDisplayedKeyword";
            this.txtDisplayedKeyword.Size = new System.Drawing.Size(455, 52);
            this.txtDisplayedKeyword.TabIndex = 4;
            this.txtDisplayedKeyword.TextChanged += new System.EventHandler(this.OnTxtDisplayedKeywordTextChanged);
            // 
            // cbbOwner
            // 
            this.cbbOwner.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbbOwner.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbOwner.FormattingEnabled = true;
            this.cbbOwner.Location = new System.Drawing.Point(519, 54);
            this.cbbOwner.Name = "cbbOwner";
            this.cbbOwner.Size = new System.Drawing.Size(228, 21);
            this.cbbOwner.TabIndex = 0;
            this.cbbOwner.SelectedIndexChanged += new System.EventHandler(this.OnCbOwnerSelectedIndexChanged);
            // 
            // cbLastKeyword
            // 
            this.cbLastKeyword.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbLastKeyword.AutoSize = true;
            this.cbLastKeyword.Location = new System.Drawing.Point(656, 31);
            this.cbLastKeyword.Name = "cbLastKeyword";
            this.cbLastKeyword.Size = new System.Drawing.Size(90, 17);
            this.cbLastKeyword.TabIndex = 12;
            this.cbLastKeyword.Text = "Last Keyword";
            this.cbLastKeyword.UseVisualStyleBackColor = true;
            this.cbLastKeyword.Click += new System.EventHandler(this.OnCbLastKeywordClick);
            // 
            // cbShowAtStart
            // 
            this.cbShowAtStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbShowAtStart.AutoSize = true;
            this.cbShowAtStart.Location = new System.Drawing.Point(560, 31);
            this.cbShowAtStart.Name = "cbShowAtStart";
            this.cbShowAtStart.Size = new System.Drawing.Size(90, 17);
            this.cbShowAtStart.TabIndex = 11;
            this.cbShowAtStart.Text = "Show at Start";
            this.cbShowAtStart.UseVisualStyleBackColor = true;
            this.cbShowAtStart.Click += new System.EventHandler(this.OnCbShowAtStartClick);
            // 
            // gbGlobal
            // 
            this.gbGlobal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.gbGlobal.Controls.Add(this.cbPlayGreeting);
            this.gbGlobal.Controls.Add(this.cbVoice);
            this.gbGlobal.Controls.Add(this.btnAddText);
            this.gbGlobal.Controls.Add(this.txtNewNode);
            this.gbGlobal.Controls.Add(this.btnAddNode);
            this.gbGlobal.Controls.Add(this.btnHideAll);
            this.gbGlobal.Controls.Add(this.chkAutoImport);
            this.gbGlobal.Controls.Add(this.btnShowAll);
            this.gbGlobal.Location = new System.Drawing.Point(762, 3);
            this.gbGlobal.Name = "gbGlobal";
            this.gbGlobal.Size = new System.Drawing.Size(219, 222);
            this.gbGlobal.TabIndex = 18;
            this.gbGlobal.TabStop = false;
            this.gbGlobal.Text = "Global";
            // 
            // scActionsConditions
            // 
            this.scActionsConditions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.scActionsConditions.Location = new System.Drawing.Point(6, 106);
            this.scActionsConditions.Name = "scActionsConditions";
            // 
            // scActionsConditions.Panel1
            // 
            this.scActionsConditions.Panel1.Controls.Add(this.btnEditVisualActions);
            this.scActionsConditions.Panel1.Controls.Add(this.label1);
            this.scActionsConditions.Panel1.Controls.Add(this.scGlobalActions);
            // 
            // scActionsConditions.Panel2
            // 
            this.scActionsConditions.Panel2.Controls.Add(this.btnEditVisualConditions);
            this.scActionsConditions.Panel2.Controls.Add(this.label2);
            this.scActionsConditions.Panel2.Controls.Add(this.scGlobalConditions);
            this.scActionsConditions.Size = new System.Drawing.Size(741, 104);
            this.scActionsConditions.SplitterDistance = 357;
            this.scActionsConditions.TabIndex = 14;
            // 
            // btnEditVisualActions
            // 
            this.btnEditVisualActions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEditVisualActions.Location = new System.Drawing.Point(332, 18);
            this.btnEditVisualActions.Name = "btnEditVisualActions";
            this.btnEditVisualActions.Size = new System.Drawing.Size(22, 80);
            this.btnEditVisualActions.TabIndex = 11;
            this.btnEditVisualActions.UseVisualStyleBackColor = true;
            this.btnEditVisualActions.Click += new System.EventHandler(this.OnBtnEditVisualActionsClick);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 2);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(45, 13);
            this.label1.TabIndex = 9;
            this.label1.Text = "Actions:";
            // 
            // scGlobalActions
            // 
            this.scGlobalActions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.scGlobalActions.Location = new System.Drawing.Point(6, 18);
            this.scGlobalActions.Margins.Margin1.Width = 0;
            this.scGlobalActions.Name = "scGlobalActions";
            this.scGlobalActions.Scrolling.HorizontalWidth = 20;
            this.scGlobalActions.Size = new System.Drawing.Size(325, 78);
            this.scGlobalActions.TabIndex = 10;
            this.scGlobalActions.TextChanged += new System.EventHandler(this.OnScGlobalActionsTextChanged);
            // 
            // btnEditVisualConditions
            // 
            this.btnEditVisualConditions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEditVisualConditions.Location = new System.Drawing.Point(355, 18);
            this.btnEditVisualConditions.Name = "btnEditVisualConditions";
            this.btnEditVisualConditions.Size = new System.Drawing.Size(22, 80);
            this.btnEditVisualConditions.TabIndex = 12;
            this.btnEditVisualConditions.UseVisualStyleBackColor = true;
            this.btnEditVisualConditions.Click += new System.EventHandler(this.OnBtnEditVisualConditionsClick);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 2);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(59, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Conditions:";
            // 
            // scGlobalConditions
            // 
            this.scGlobalConditions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.scGlobalConditions.Location = new System.Drawing.Point(6, 18);
            this.scGlobalConditions.Margins.Margin1.Width = 0;
            this.scGlobalConditions.Name = "scGlobalConditions";
            this.scGlobalConditions.Scrolling.HorizontalWidth = 20;
            this.scGlobalConditions.Size = new System.Drawing.Size(348, 78);
            this.scGlobalConditions.TabIndex = 5;
            this.scGlobalConditions.TextChanged += new System.EventHandler(this.OnScGlobalConditionsTextChanged);
            // 
            // cbVoice
            // 
            this.cbVoice.AutoSize = true;
            this.cbVoice.Location = new System.Drawing.Point(6, 19);
            this.cbVoice.Name = "cbVoice";
            this.cbVoice.Size = new System.Drawing.Size(70, 17);
            this.cbVoice.TabIndex = 16;
            this.cbVoice.Text = "Is Voiced";
            this.cbVoice.UseVisualStyleBackColor = true;
            this.cbVoice.CheckedChanged += new System.EventHandler(this.OnCbVoiceCheckedChanged);
            // 
            // cbPlayGreeting
            // 
            this.cbPlayGreeting.AutoSize = true;
            this.cbPlayGreeting.Location = new System.Drawing.Point(80, 19);
            this.cbPlayGreeting.Name = "cbPlayGreeting";
            this.cbPlayGreeting.Size = new System.Drawing.Size(87, 17);
            this.cbPlayGreeting.TabIndex = 17;
            this.cbPlayGreeting.Text = "Play greeting";
            this.cbPlayGreeting.UseVisualStyleBackColor = true;
            this.cbPlayGreeting.CheckedChanged += new System.EventHandler(this.OnCbPlayGreetingCheckedChanged);
            // 
            // btnShowAll
            // 
            this.btnShowAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnShowAll.Location = new System.Drawing.Point(87, 142);
            this.btnShowAll.Name = "btnShowAll";
            this.btnShowAll.Size = new System.Drawing.Size(60, 23);
            this.btnShowAll.TabIndex = 15;
            this.btnShowAll.Text = "Show All";
            this.btnShowAll.UseVisualStyleBackColor = true;
            this.btnShowAll.Click += new System.EventHandler(this.OnBtnShowAllClick);
            // 
            // btnHideAll
            // 
            this.btnHideAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHideAll.Location = new System.Drawing.Point(153, 142);
            this.btnHideAll.Name = "btnHideAll";
            this.btnHideAll.Size = new System.Drawing.Size(60, 23);
            this.btnHideAll.TabIndex = 8;
            this.btnHideAll.Text = "Hide All";
            this.btnHideAll.UseVisualStyleBackColor = true;
            this.btnHideAll.Click += new System.EventHandler(this.OnBtnHideAllClick);
            // 
            // msMainMenu
            // 
            this.msMainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiDialog,
            this.tsmiEdit,
            this.tsmiSpeakerNames});
            this.msMainMenu.Location = new System.Drawing.Point(0, 0);
            this.msMainMenu.Name = "msMainMenu";
            this.msMainMenu.Size = new System.Drawing.Size(984, 24);
            this.msMainMenu.TabIndex = 7;
            this.msMainMenu.Text = "menuStrip1";
            // 
            // tsmiDialog
            // 
            this.tsmiDialog.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiNew,
            this.tsmiSave,
            this.tsmiSaveAs,
            this.tsmiSaveAsTemplate,
            this.tsmiOpen,
            this.tsmiRecentFiles,
            this.toolStripSeparator1,
            this.tsmiFixUUIDS,
            this.toolStripSeparator5,
            this.tsmiImportNodes,
            this.tsmiExportNode,
            this.toolStripSeparator2,
            this.tsmiImportGlobalNodes,
            this.tsmiExportAsGlobalNode,
            this.toolStripSeparator3,
            this.tsmiImportStoryNodes,
            this.tsmiExportAsStoryNode});
            this.tsmiDialog.Name = "tsmiDialog";
            this.tsmiDialog.Size = new System.Drawing.Size(53, 20);
            this.tsmiDialog.Text = "Dialog";
            // 
            // tsmiNew
            // 
            this.tsmiNew.Name = "tsmiNew";
            this.tsmiNew.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
            this.tsmiNew.Size = new System.Drawing.Size(244, 22);
            this.tsmiNew.Text = "New";
            this.tsmiNew.Click += new System.EventHandler(this.OnTsmiNewClick);
            // 
            // tsmiSave
            // 
            this.tsmiSave.Name = "tsmiSave";
            this.tsmiSave.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.tsmiSave.Size = new System.Drawing.Size(244, 22);
            this.tsmiSave.Text = "Save";
            this.tsmiSave.Click += new System.EventHandler(this.OnTsmiSaveClick);
            // 
            // tsmiSaveAs
            // 
            this.tsmiSaveAs.Name = "tsmiSaveAs";
            this.tsmiSaveAs.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift) 
            | System.Windows.Forms.Keys.S)));
            this.tsmiSaveAs.Size = new System.Drawing.Size(244, 22);
            this.tsmiSaveAs.Text = "Save As...";
            this.tsmiSaveAs.Click += new System.EventHandler(this.OnTsmiSaveAsClick);
            // 
            // tsmiSaveAsTemplate
            // 
            this.tsmiSaveAsTemplate.Name = "tsmiSaveAsTemplate";
            this.tsmiSaveAsTemplate.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift) 
            | System.Windows.Forms.Keys.T)));
            this.tsmiSaveAsTemplate.Size = new System.Drawing.Size(244, 22);
            this.tsmiSaveAsTemplate.Text = "Save as template...";
            this.tsmiSaveAsTemplate.Click += new System.EventHandler(this.OnTsmiSaveAsTemplateClick);
            // 
            // tsmiOpen
            // 
            this.tsmiOpen.Name = "tsmiOpen";
            this.tsmiOpen.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.tsmiOpen.Size = new System.Drawing.Size(244, 22);
            this.tsmiOpen.Text = "Open...";
            this.tsmiOpen.Click += new System.EventHandler(this.OnTsmiOpenClick);
            // 
            // tsmiRecentFiles
            // 
            this.tsmiRecentFiles.Name = "tsmiRecentFiles";
            this.tsmiRecentFiles.Size = new System.Drawing.Size(244, 22);
            this.tsmiRecentFiles.Text = "Recent Files";
            this.tsmiRecentFiles.DropDownOpening += new System.EventHandler(this.OnTsmiRecentFilesDropDownOpening);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(241, 6);
            // 
            // tsmiFixUUIDS
            // 
            this.tsmiFixUUIDS.Name = "tsmiFixUUIDS";
            this.tsmiFixUUIDS.Size = new System.Drawing.Size(244, 22);
            this.tsmiFixUUIDS.Text = "Fix UUIDS";
            this.tsmiFixUUIDS.Click += new System.EventHandler(this.OnTsmiFixUUIDS);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(241, 6);
            // 
            // tsmiImportNodes
            // 
            this.tsmiImportNodes.Name = "tsmiImportNodes";
            this.tsmiImportNodes.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.I)));
            this.tsmiImportNodes.Size = new System.Drawing.Size(244, 22);
            this.tsmiImportNodes.Text = "Import Nodes...";
            this.tsmiImportNodes.Click += new System.EventHandler(this.OnTsmiImportNodeClick);
            // 
            // tsmiExportNode
            // 
            this.tsmiExportNode.Name = "tsmiExportNode";
            this.tsmiExportNode.Size = new System.Drawing.Size(244, 22);
            this.tsmiExportNode.Text = "Export Node...";
            this.tsmiExportNode.Click += new System.EventHandler(this.OnTsmiExportClick);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(241, 6);
            // 
            // tsmiImportGlobalNodes
            // 
            this.tsmiImportGlobalNodes.Name = "tsmiImportGlobalNodes";
            this.tsmiImportGlobalNodes.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.G)));
            this.tsmiImportGlobalNodes.Size = new System.Drawing.Size(244, 22);
            this.tsmiImportGlobalNodes.Text = "Import Global Nodes";
            this.tsmiImportGlobalNodes.Click += new System.EventHandler(this.OnTsmiImportGlobalNodesClick);
            // 
            // tsmiExportAsGlobalNode
            // 
            this.tsmiExportAsGlobalNode.Name = "tsmiExportAsGlobalNode";
            this.tsmiExportAsGlobalNode.Size = new System.Drawing.Size(244, 22);
            this.tsmiExportAsGlobalNode.Text = "Export as Global Node";
            this.tsmiExportAsGlobalNode.Click += new System.EventHandler(this.OnTsmiExportAsGlobalNodeClick);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(241, 6);
            // 
            // tsmiImportStoryNodes
            // 
            this.tsmiImportStoryNodes.Name = "tsmiImportStoryNodes";
            this.tsmiImportStoryNodes.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.T)));
            this.tsmiImportStoryNodes.Size = new System.Drawing.Size(244, 22);
            this.tsmiImportStoryNodes.Text = "Import Story Nodes";
            this.tsmiImportStoryNodes.Click += new System.EventHandler(this.OnTsmiImportStoryNodesClick);
            // 
            // tsmiExportAsStoryNode
            // 
            this.tsmiExportAsStoryNode.Name = "tsmiExportAsStoryNode";
            this.tsmiExportAsStoryNode.Size = new System.Drawing.Size(244, 22);
            this.tsmiExportAsStoryNode.Text = "Export as Story Node";
            this.tsmiExportAsStoryNode.Click += new System.EventHandler(this.OnTsmiExportAsStoryNodeClick);
            // 
            // tsmiEdit
            // 
            this.tsmiEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiSettings,
            this.tsmiFindText});
            this.tsmiEdit.Name = "tsmiEdit";
            this.tsmiEdit.Size = new System.Drawing.Size(39, 20);
            this.tsmiEdit.Text = "Edit";
            // 
            // tsmiSettings
            // 
            this.tsmiSettings.Name = "tsmiSettings";
            this.tsmiSettings.Size = new System.Drawing.Size(162, 22);
            this.tsmiSettings.Text = "Settings";
            this.tsmiSettings.Click += new System.EventHandler(this.OnTsmiSettingsClick);
            // 
            // tsmiFindText
            // 
            this.tsmiFindText.Name = "tsmiFindText";
            this.tsmiFindText.ShortcutKeyDisplayString = "";
            this.tsmiFindText.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F)));
            this.tsmiFindText.Size = new System.Drawing.Size(162, 22);
            this.tsmiFindText.Text = "Find Text";
            this.tsmiFindText.Click += new System.EventHandler(this.OnTsmiFindTextClick);
            // 
            // tsmiSpeakerNames
            // 
            this.tsmiSpeakerNames.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiNames});
            this.tsmiSpeakerNames.Name = "tsmiSpeakerNames";
            this.tsmiSpeakerNames.Size = new System.Drawing.Size(60, 20);
            this.tsmiSpeakerNames.Text = "Speaker";
            // 
            // tsmiNames
            // 
            this.tsmiNames.Name = "tsmiNames";
            this.tsmiNames.Size = new System.Drawing.Size(120, 22);
            this.tsmiNames.Text = "Names...";
            this.tsmiNames.Click += new System.EventHandler(this.OnTsmiNamesClick);
            // 
            // toolTip1
            // 
            this.toolTip1.AutomaticDelay = 200;
            this.toolTip1.AutoPopDelay = 20000;
            this.toolTip1.InitialDelay = 200;
            this.toolTip1.IsBalloon = true;
            this.toolTip1.ReshowDelay = 40;
            // 
            // pnlNodeView
            // 
            this.pnlNodeView.AutoScroll = true;
            this.pnlNodeView.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlNodeView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlNodeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlNodeView.Location = new System.Drawing.Point(0, 254);
            this.pnlNodeView.Name = "pnlNodeView";
            this.pnlNodeView.Size = new System.Drawing.Size(984, 386);
            this.pnlNodeView.TabIndex = 6;
            // 
            // tsProgressBar
            // 
            this.tsProgressBar.AutoSize = false;
            this.tsProgressBar.Name = "tsProgressBar";
            this.tsProgressBar.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.tsProgressBar.Size = new System.Drawing.Size(400, 16);
            this.tsProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            // 
            // tsStatusLabel
            // 
            this.tsStatusLabel.Name = "tsStatusLabel";
            this.tsStatusLabel.Size = new System.Drawing.Size(56, 17);
            this.tsStatusLabel.Text = "extra info";
            // 
            // ssMain
            // 
            this.ssMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsStatusLabel,
            this.tsProgressBar});
            this.ssMain.Location = new System.Drawing.Point(0, 640);
            this.ssMain.Name = "ssMain";
            this.ssMain.Size = new System.Drawing.Size(984, 22);
            this.ssMain.TabIndex = 0;
            this.ssMain.Text = "statusStrip";
            // 
            // KeywordMainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(984, 662);
            this.Controls.Add(this.pnlNodeView);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.msMainMenu);
            this.Controls.Add(this.ssMain);
            this.MainMenuStrip = this.msMainMenu;
            this.Name = "KeywordMainForm";
            this.ShowIcon = false;
            this.Text = "Keyword editor";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnKeywordMainFormFormClosing);
            this.cmsRightClick.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.gbNode.ResumeLayout(false);
            this.gbNode.PerformLayout();
            this.gbGlobal.ResumeLayout(false);
            this.gbGlobal.PerformLayout();
            this.scActionsConditions.Panel1.ResumeLayout(false);
            this.scActionsConditions.Panel1.PerformLayout();
            this.scActionsConditions.Panel2.ResumeLayout(false);
            this.scActionsConditions.Panel2.PerformLayout();
            this.scActionsConditions.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.scGlobalActions)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.scGlobalConditions)).EndInit();
            this.msMainMenu.ResumeLayout(false);
            this.msMainMenu.PerformLayout();
            this.ssMain.ResumeLayout(false);
            this.ssMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox cbVoice;
        private System.Windows.Forms.CheckBox cbPlayGreeting;
        private System.Windows.Forms.GroupBox gbGlobal;
        private System.Windows.Forms.GroupBox gbNode;
        private System.Windows.Forms.Label lblAi;
        private EditAIListTextBox txtAiPersonas;
        private System.Windows.Forms.Label lblOwner;
        private System.Windows.Forms.Label lblDisp;
        private EoCPlugin.KeywordTextSearchBox m_SearchDialog;
        private System.Windows.Forms.Label idLabel;
        private System.Windows.Forms.Panel panel1;
        private ScintillaNET.Scintilla scGlobalConditions;
        private System.Windows.Forms.TextBox txtDisplayedKeyword;
        private System.Windows.Forms.TextBox txtNewNode;
        private System.Windows.Forms.Button btnAddNode;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnAddText;
        private System.Windows.Forms.MenuStrip msMainMenu;
        private System.Windows.Forms.ToolStripMenuItem tsmiDialog;
        private System.Windows.Forms.ToolStripMenuItem tsmiSaveAs;
        private System.Windows.Forms.ToolStripMenuItem tsmiOpen;
        private System.Windows.Forms.ToolStripMenuItem tsmiFixUUIDS;
        private System.Windows.Forms.ToolStripMenuItem tsmiNew;
        private System.Windows.Forms.Button btnHideAll;
        private ScintillaNET.Scintilla scGlobalActions;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem tsmiImportNodes;
        private System.Windows.Forms.ToolStripMenuItem tsmiExportNode;
        private System.Windows.Forms.ContextMenuStrip cmsRightClick;
        private System.Windows.Forms.ToolStripMenuItem cmsiDelete;
        private System.Windows.Forms.ToolStripMenuItem cmsiExport;
        private System.Windows.Forms.ToolStripMenuItem tsmiEdit;
        private System.Windows.Forms.ToolStripMenuItem tsmiSettings;
        private System.Windows.Forms.ToolStripMenuItem tsmiSave;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem tsmiImportGlobalNodes;
        private System.Windows.Forms.ToolStripMenuItem tsmiExportAsGlobalNode;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem tsmiImportStoryNodes;
        private System.Windows.Forms.ToolStripMenuItem tsmiExportAsStoryNode;
        private System.Windows.Forms.ToolStripMenuItem cmsiExportAsGlobalNode;
        private System.Windows.Forms.ToolStripMenuItem cmsiExportAsStoryNode;
        private System.Windows.Forms.CheckBox cbShowAtStart;
        private System.Windows.Forms.CheckBox cbLastKeyword;
        private System.Windows.Forms.ToolStripMenuItem tsmiSpeakerNames;
        private System.Windows.Forms.ToolStripMenuItem tsmiNames;
        private System.Windows.Forms.ToolStripMenuItem cmsiRename;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ComboBox cbbOwner;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ToolStripMenuItem tsmiSaveAsTemplate;
        private System.Windows.Forms.CheckBox chkAutoImport;
        private System.Windows.Forms.Panel pnlNodeView;
        private System.Windows.Forms.ToolStripMenuItem tsmiRecentFiles;
        private System.Windows.Forms.SplitContainer scActionsConditions;
        private System.Windows.Forms.StatusStrip ssMain;
        private System.Windows.Forms.ToolStripStatusLabel tsStatusLabel;
        private System.Windows.Forms.ToolStripProgressBar tsProgressBar;
        private System.Windows.Forms.Button btnShowAll;
        private System.Windows.Forms.ToolStripMenuItem tsmiFindText;
        private System.Windows.Forms.Button btnEditVisualActions;
        private System.Windows.Forms.Button btnEditVisualConditions;
    }
}
