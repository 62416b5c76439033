using System;
using System.Drawing;
using System.Windows.Forms;
using BelraLor.Controls;
using AlnoTix;

namespace DortaLor
{
	public partial class VisualSetEditorDialog : DockContentControl, IUpdateable
	{
		private void InitializeComponent()
		{
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabVisual1List = new System.Windows.Forms.TabPage();
            this.tableVisual1ListVerticalSplit = new System.Windows.Forms.TableLayoutPanel();
            this.m_ListBoxVisual1List = new System.Windows.Forms.ListBox();
            this.tableVisual1ButtonSplit = new System.Windows.Forms.TableLayoutPanel();
            this.m_BtnUseSelectedVisual1 = new System.Windows.Forms.Button();
            this.m_BtnRemoveVisual1List = new System.Windows.Forms.Button();
            this.m_BtnAddVisual1List = new System.Windows.Forms.Button();
            this.m_BtnReplaceVisual1 = new System.Windows.Forms.Button();
            this.tabVisual2List = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel8 = new System.Windows.Forms.TableLayoutPanel();
            this.m_ListBoxVisual2List = new System.Windows.Forms.ListBox();
            this.tableLayoutPanel9 = new System.Windows.Forms.TableLayoutPanel();
            this.m_BtnUseSelectedVisual2 = new System.Windows.Forms.Button();
            this.m_BtnRemoveVisual2List = new System.Windows.Forms.Button();
            this.m_BtnAddVisual2List = new System.Windows.Forms.Button();
            this.m_BtnReplaceVisual2 = new System.Windows.Forms.Button();
            this.tabVisual3List = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this.m_ListBoxVisual3List = new System.Windows.Forms.ListBox();
            this.tableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
            this.m_BtnUseSelectedVisual3 = new System.Windows.Forms.Button();
            this.m_BtnRemoveVisual3List = new System.Windows.Forms.Button();
            this.m_BtnAddVisual3List = new System.Windows.Forms.Button();
            this.m_BtnReplaceVisual3 = new System.Windows.Forms.Button();
            this.tabVisual4List = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel10 = new System.Windows.Forms.TableLayoutPanel();
            this.m_ListBoxVisual4List = new System.Windows.Forms.ListBox();
            this.tableLayoutPanel11 = new System.Windows.Forms.TableLayoutPanel();
            this.m_BtnUseSelectedVisual4 = new System.Windows.Forms.Button();
            this.m_BtnRemoveVisual4List = new System.Windows.Forms.Button();
            this.m_BtnAddVisual4List = new System.Windows.Forms.Button();
            this.m_BtnReplaceVisual4 = new System.Windows.Forms.Button();
            this.tabVisual5List = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel34 = new System.Windows.Forms.TableLayoutPanel();
            this.m_ListBoxVisual5List = new System.Windows.Forms.ListBox();
            this.tableLayoutPanel35 = new System.Windows.Forms.TableLayoutPanel();
            this.m_BtnUseSelectedVisual5 = new System.Windows.Forms.Button();
            this.m_BtnRemoveVisual5List = new System.Windows.Forms.Button();
            this.m_BtnAddVisual5List = new System.Windows.Forms.Button();
            this.m_BtnReplaceVisual5 = new System.Windows.Forms.Button();
            this.tabVisual6List = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel36 = new System.Windows.Forms.TableLayoutPanel();
            this.m_ListBoxVisual6List = new System.Windows.Forms.ListBox();
            this.tableLayoutPanel37 = new System.Windows.Forms.TableLayoutPanel();
            this.m_BtnUseSelectedVisual6 = new System.Windows.Forms.Button();
            this.m_BtnRemoveVisual6List = new System.Windows.Forms.Button();
            this.m_BtnAddVisual6List = new System.Windows.Forms.Button();
            this.m_BtnReplaceVisual6 = new System.Windows.Forms.Button();
            this.tabVisual7List = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel38 = new System.Windows.Forms.TableLayoutPanel();
            this.m_ListBoxVisual7List = new System.Windows.Forms.ListBox();
            this.tableLayoutPanel39 = new System.Windows.Forms.TableLayoutPanel();
            this.m_BtnUseSelectedVisual7 = new System.Windows.Forms.Button();
            this.m_BtnRemoveVisual7List = new System.Windows.Forms.Button();
            this.m_BtnAddVisual7List = new System.Windows.Forms.Button();
            this.m_BtnReplaceVisual7 = new System.Windows.Forms.Button();
            this.tabVisual8List = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel40 = new System.Windows.Forms.TableLayoutPanel();
            this.m_ListBoxVisual8List = new System.Windows.Forms.ListBox();
            this.tableLayoutPanel41 = new System.Windows.Forms.TableLayoutPanel();
            this.m_BtnUseSelectedVisual8 = new System.Windows.Forms.Button();
            this.m_BtnRemoveVisual8List = new System.Windows.Forms.Button();
            this.m_BtnAddVisual8List = new System.Windows.Forms.Button();
            this.m_BtnReplaceVisual8 = new System.Windows.Forms.Button();
            this.tabVisual9List = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel42 = new System.Windows.Forms.TableLayoutPanel();
            this.m_ListBoxVisual9List = new System.Windows.Forms.ListBox();
            this.tableLayoutPanel43 = new System.Windows.Forms.TableLayoutPanel();
            this.m_BtnUseSelectedVisual9 = new System.Windows.Forms.Button();
            this.m_BtnRemoveVisual9List = new System.Windows.Forms.Button();
            this.m_BtnAddVisual9List = new System.Windows.Forms.Button();
            this.m_BtnReplaceVisual9 = new System.Windows.Forms.Button();
            this.tabColor1List = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel14 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel15 = new System.Windows.Forms.TableLayoutPanel();
            this.m_BtnUseSelectedColor1 = new System.Windows.Forms.Button();
            this.m_BtnRemoveColor1 = new System.Windows.Forms.Button();
            this.m_BtnAddColor1 = new System.Windows.Forms.Button();
            this.m_BtnReplaceColor1 = new System.Windows.Forms.Button();
            this.m_DataGridViewColor1List = new System.Windows.Forms.DataGridView();
            this.ColumnColor1List = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabColor2List = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel21 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel22 = new System.Windows.Forms.TableLayoutPanel();
            this.m_BtnUseSelectedColor2 = new System.Windows.Forms.Button();
            this.m_BtnRemoveColor2 = new System.Windows.Forms.Button();
            this.m_BtnAddColor2 = new System.Windows.Forms.Button();
            this.m_BtnReplaceColor2 = new System.Windows.Forms.Button();
            this.m_DataGridViewColor2List = new System.Windows.Forms.DataGridView();
            this.ColumnColor2List = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabColor3List = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel23 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel24 = new System.Windows.Forms.TableLayoutPanel();
            this.m_BtnUseSelectedColor3 = new System.Windows.Forms.Button();
            this.m_BtnRemoveColor3 = new System.Windows.Forms.Button();
            this.m_BtnAddColor3 = new System.Windows.Forms.Button();
            this.m_BtnReplaceColor3 = new System.Windows.Forms.Button();
            this.m_DataGridViewColor3List = new System.Windows.Forms.DataGridView();
            this.ColumnColor3List = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tableRandom = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel30 = new System.Windows.Forms.TableLayoutPanel();
            this.m_BtnNextVisual9 = new System.Windows.Forms.Button();
            this.m_BtnPrevVisual9 = new System.Windows.Forms.Button();
            this.m_SelectedVisual9 = new System.Windows.Forms.TextBox();
            this.m_BtnClearVisual9Random = new System.Windows.Forms.Button();
            this.tableLayoutPanel29 = new System.Windows.Forms.TableLayoutPanel();
            this.m_BtnNextVisual8 = new System.Windows.Forms.Button();
            this.m_BtnPrevVisual8 = new System.Windows.Forms.Button();
            this.m_SelectedVisual8 = new System.Windows.Forms.TextBox();
            this.m_BtnClearVisual8Random = new System.Windows.Forms.Button();
            this.tableLayoutPanel28 = new System.Windows.Forms.TableLayoutPanel();
            this.m_BtnNextVisual7 = new System.Windows.Forms.Button();
            this.m_BtnPrevVisual7 = new System.Windows.Forms.Button();
            this.m_SelectedVisual7 = new System.Windows.Forms.TextBox();
            this.m_BtnClearVisual7Random = new System.Windows.Forms.Button();
            this.tableLayoutPanel27 = new System.Windows.Forms.TableLayoutPanel();
            this.m_BtnNextVisual6 = new System.Windows.Forms.Button();
            this.m_BtnPrevVisual6 = new System.Windows.Forms.Button();
            this.m_SelectedVisual6 = new System.Windows.Forms.TextBox();
            this.m_BtnClearVisual6Random = new System.Windows.Forms.Button();
            this.tableLayoutPanel26 = new System.Windows.Forms.TableLayoutPanel();
            this.m_BtnNextVisual5 = new System.Windows.Forms.Button();
            this.m_BtnPrevVisual5 = new System.Windows.Forms.Button();
            this.m_SelectedVisual5 = new System.Windows.Forms.TextBox();
            this.m_BtnClearVisual5Random = new System.Windows.Forms.Button();
            this.m_BtnRandomVisual9 = new System.Windows.Forms.Button();
            this.m_BtnRandomVisual8 = new System.Windows.Forms.Button();
            this.m_BtnRandomVisual7 = new System.Windows.Forms.Button();
            this.m_BtnRandomVisual6 = new System.Windows.Forms.Button();
            this.m_BtnRandomVisual5 = new System.Windows.Forms.Button();
            this.tableLayoutPanel20 = new System.Windows.Forms.TableLayoutPanel();
            this.m_SelectedColor5 = new System.Windows.Forms.TextBox();
            this.m_BtnNextColor5 = new System.Windows.Forms.Button();
            this.m_BtnPrevColor5 = new System.Windows.Forms.Button();
            this.m_BtnClearColor5Random = new System.Windows.Forms.Button();
            this.tableLayoutPanel19 = new System.Windows.Forms.TableLayoutPanel();
            this.m_SelectedColor4 = new System.Windows.Forms.TextBox();
            this.m_BtnNextColor4 = new System.Windows.Forms.Button();
            this.m_BtnPrevColor4 = new System.Windows.Forms.Button();
            this.m_BtnClearColor4Random = new System.Windows.Forms.Button();
            this.tableLayoutPanel18 = new System.Windows.Forms.TableLayoutPanel();
            this.m_SelectedColor3 = new System.Windows.Forms.TextBox();
            this.m_BtnNextColor3 = new System.Windows.Forms.Button();
            this.m_BtnPrevColor3 = new System.Windows.Forms.Button();
            this.m_BtnClearColor3Random = new System.Windows.Forms.Button();
            this.tableLayoutPanel17 = new System.Windows.Forms.TableLayoutPanel();
            this.m_SelectedColor2 = new System.Windows.Forms.TextBox();
            this.m_BtnNextColor2 = new System.Windows.Forms.Button();
            this.m_BtnPrevColor2 = new System.Windows.Forms.Button();
            this.m_BtnClearColor2Random = new System.Windows.Forms.Button();
            this.m_BtnRandomColor5 = new System.Windows.Forms.Button();
            this.m_BtnRandomColor4 = new System.Windows.Forms.Button();
            this.m_BtnRandomColor3 = new System.Windows.Forms.Button();
            this.m_BtnRandomColor2 = new System.Windows.Forms.Button();
            this.tableLayoutPanel13 = new System.Windows.Forms.TableLayoutPanel();
            this.m_SelectedColor1 = new System.Windows.Forms.TextBox();
            this.m_BtnNextColor1 = new System.Windows.Forms.Button();
            this.m_BtnPrevColor1 = new System.Windows.Forms.Button();
            this.m_BtnClearColor1Random = new System.Windows.Forms.Button();
            this.m_BtnRandomColor1 = new System.Windows.Forms.Button();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.m_BtnNextVisual4 = new System.Windows.Forms.Button();
            this.m_BtnPrevVisual4 = new System.Windows.Forms.Button();
            this.m_SelectedVisual4 = new System.Windows.Forms.TextBox();
            this.m_BtnClearVisual4Random = new System.Windows.Forms.Button();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.m_BtnNextVisual2 = new System.Windows.Forms.Button();
            this.m_BtnPrevVisual2 = new System.Windows.Forms.Button();
            this.m_SelectedVisual2 = new System.Windows.Forms.TextBox();
            this.m_BtnClearVisual2Random = new System.Windows.Forms.Button();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.m_BtnNextVisual3 = new System.Windows.Forms.Button();
            this.m_BtnPrevVisual3 = new System.Windows.Forms.Button();
            this.m_SelectedVisual3 = new System.Windows.Forms.TextBox();
            this.m_BtnClearVisual3Random = new System.Windows.Forms.Button();
            this.m_BtnRandomVisual4 = new System.Windows.Forms.Button();
            this.m_BtnRandomVisual2 = new System.Windows.Forms.Button();
            this.m_BtnRandomVisual3 = new System.Windows.Forms.Button();
            this.tableSelectVisual1Buttons = new System.Windows.Forms.TableLayoutPanel();
            this.m_BtnNextVisual1 = new System.Windows.Forms.Button();
            this.m_BtnPrevVisual1 = new System.Windows.Forms.Button();
            this.m_SelectedVisual1 = new System.Windows.Forms.TextBox();
            this.m_BtnClearVisual1Random = new System.Windows.Forms.Button();
            this.m_BtnRandomVisual1 = new System.Windows.Forms.Button();
            this.tableLayoutPanel12 = new System.Windows.Forms.TableLayoutPanel();
            this.m_Random = new System.Windows.Forms.TextBox();
            this.m_BtnClearRandom = new System.Windows.Forms.Button();
            this.tableLayoutPanel25 = new System.Windows.Forms.TableLayoutPanel();
            this.m_BtnSet = new System.Windows.Forms.Button();
            this.m_BtnRandom = new System.Windows.Forms.Button();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.m_PreviewPanelPanel = new WeifenLuo.WinFormsUI.Docking.DockPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.m_BtnSave = new System.Windows.Forms.Button();
            this.m_BtnCancel = new System.Windows.Forms.Button();
            this.btnResources = new System.Windows.Forms.Button();
            this.tableLayoutPanel16 = new System.Windows.Forms.TableLayoutPanel();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.tableLayoutPanel1.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabVisual1List.SuspendLayout();
            this.tableVisual1ListVerticalSplit.SuspendLayout();
            this.tableVisual1ButtonSplit.SuspendLayout();
            this.tabVisual2List.SuspendLayout();
            this.tableLayoutPanel8.SuspendLayout();
            this.tableLayoutPanel9.SuspendLayout();
            this.tabVisual3List.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            this.tableLayoutPanel7.SuspendLayout();
            this.tabVisual4List.SuspendLayout();
            this.tableLayoutPanel10.SuspendLayout();
            this.tableLayoutPanel11.SuspendLayout();
            this.tabVisual5List.SuspendLayout();
            this.tableLayoutPanel34.SuspendLayout();
            this.tableLayoutPanel35.SuspendLayout();
            this.tabVisual6List.SuspendLayout();
            this.tableLayoutPanel36.SuspendLayout();
            this.tableLayoutPanel37.SuspendLayout();
            this.tabVisual7List.SuspendLayout();
            this.tableLayoutPanel38.SuspendLayout();
            this.tableLayoutPanel39.SuspendLayout();
            this.tabVisual8List.SuspendLayout();
            this.tableLayoutPanel40.SuspendLayout();
            this.tableLayoutPanel41.SuspendLayout();
            this.tabVisual9List.SuspendLayout();
            this.tableLayoutPanel42.SuspendLayout();
            this.tableLayoutPanel43.SuspendLayout();
            this.tabColor1List.SuspendLayout();
            this.tableLayoutPanel14.SuspendLayout();
            this.tableLayoutPanel15.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_DataGridViewColor1List)).BeginInit();
            this.tabColor2List.SuspendLayout();
            this.tableLayoutPanel21.SuspendLayout();
            this.tableLayoutPanel22.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_DataGridViewColor2List)).BeginInit();
            this.tabColor3List.SuspendLayout();
            this.tableLayoutPanel23.SuspendLayout();
            this.tableLayoutPanel24.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_DataGridViewColor3List)).BeginInit();
            this.panel1.SuspendLayout();
            this.tableRandom.SuspendLayout();
            this.tableLayoutPanel30.SuspendLayout();
            this.tableLayoutPanel29.SuspendLayout();
            this.tableLayoutPanel28.SuspendLayout();
            this.tableLayoutPanel27.SuspendLayout();
            this.tableLayoutPanel26.SuspendLayout();
            this.tableLayoutPanel20.SuspendLayout();
            this.tableLayoutPanel19.SuspendLayout();
            this.tableLayoutPanel18.SuspendLayout();
            this.tableLayoutPanel17.SuspendLayout();
            this.tableLayoutPanel13.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.tableSelectVisual1Buttons.SuspendLayout();
            this.tableLayoutPanel12.SuspendLayout();
            this.tableLayoutPanel25.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel16.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.tabControl, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.MinimumSize = new System.Drawing.Size(300, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 482F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(376, 676);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabVisual1List);
            this.tabControl.Controls.Add(this.tabVisual2List);
            this.tabControl.Controls.Add(this.tabVisual3List);
            this.tabControl.Controls.Add(this.tabVisual4List);
            this.tabControl.Controls.Add(this.tabVisual5List);
            this.tabControl.Controls.Add(this.tabVisual6List);
            this.tabControl.Controls.Add(this.tabVisual7List);
            this.tabControl.Controls.Add(this.tabVisual8List);
            this.tabControl.Controls.Add(this.tabVisual9List);
            this.tabControl.Controls.Add(this.tabColor1List);
            this.tabControl.Controls.Add(this.tabColor2List);
            this.tabControl.Controls.Add(this.tabColor3List);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(8, 2);
            this.tabControl.Margin = new System.Windows.Forms.Padding(8, 2, 8, 2);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(360, 190);
            this.tabControl.TabIndex = 0;
            // 
            // tabVisual1List
            // 
            this.tabVisual1List.Controls.Add(this.tableVisual1ListVerticalSplit);
            this.tabVisual1List.Location = new System.Drawing.Point(4, 22);
            this.tabVisual1List.Name = "tabVisual1List";
            this.tabVisual1List.Size = new System.Drawing.Size(352, 164);
            this.tabVisual1List.TabIndex = 0;
            this.tabVisual1List.Text = "Visual 1 (Hair/Helmet)";
            this.tabVisual1List.UseVisualStyleBackColor = true;
            // 
            // tableVisual1ListVerticalSplit
            // 
            this.tableVisual1ListVerticalSplit.ColumnCount = 1;
            this.tableVisual1ListVerticalSplit.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableVisual1ListVerticalSplit.Controls.Add(this.m_ListBoxVisual1List, 0, 0);
            this.tableVisual1ListVerticalSplit.Controls.Add(this.tableVisual1ButtonSplit, 0, 1);
            this.tableVisual1ListVerticalSplit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableVisual1ListVerticalSplit.Location = new System.Drawing.Point(0, 0);
            this.tableVisual1ListVerticalSplit.Margin = new System.Windows.Forms.Padding(0);
            this.tableVisual1ListVerticalSplit.Name = "tableVisual1ListVerticalSplit";
            this.tableVisual1ListVerticalSplit.RowCount = 2;
            this.tableVisual1ListVerticalSplit.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableVisual1ListVerticalSplit.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableVisual1ListVerticalSplit.Size = new System.Drawing.Size(352, 164);
            this.tableVisual1ListVerticalSplit.TabIndex = 0;
            // 
            // m_ListBoxVisual1List
            // 
            this.m_ListBoxVisual1List.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_ListBoxVisual1List.FormattingEnabled = true;
            this.m_ListBoxVisual1List.Location = new System.Drawing.Point(3, 3);
            this.m_ListBoxVisual1List.Name = "m_ListBoxVisual1List";
            this.m_ListBoxVisual1List.Size = new System.Drawing.Size(346, 132);
            this.m_ListBoxVisual1List.TabIndex = 0;
            this.m_ListBoxVisual1List.SelectedIndexChanged += new System.EventHandler(this.SelectedIndex_Changed);
            // 
            // tableVisual1ButtonSplit
            // 
            this.tableVisual1ButtonSplit.ColumnCount = 4;
            this.tableVisual1ButtonSplit.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableVisual1ButtonSplit.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableVisual1ButtonSplit.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableVisual1ButtonSplit.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableVisual1ButtonSplit.Controls.Add(this.m_BtnUseSelectedVisual1, 1, 0);
            this.tableVisual1ButtonSplit.Controls.Add(this.m_BtnRemoveVisual1List, 3, 0);
            this.tableVisual1ButtonSplit.Controls.Add(this.m_BtnAddVisual1List, 0, 0);
            this.tableVisual1ButtonSplit.Controls.Add(this.m_BtnReplaceVisual1, 2, 0);
            this.tableVisual1ButtonSplit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableVisual1ButtonSplit.Location = new System.Drawing.Point(0, 138);
            this.tableVisual1ButtonSplit.Margin = new System.Windows.Forms.Padding(0);
            this.tableVisual1ButtonSplit.Name = "tableVisual1ButtonSplit";
            this.tableVisual1ButtonSplit.RowCount = 1;
            this.tableVisual1ButtonSplit.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableVisual1ButtonSplit.Size = new System.Drawing.Size(352, 26);
            this.tableVisual1ButtonSplit.TabIndex = 1;
            // 
            // m_BtnUseSelectedVisual1
            // 
            this.m_BtnUseSelectedVisual1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnUseSelectedVisual1.Enabled = false;
            this.m_BtnUseSelectedVisual1.Location = new System.Drawing.Point(96, 2);
            this.m_BtnUseSelectedVisual1.Margin = new System.Windows.Forms.Padding(8, 2, 8, 2);
            this.m_BtnUseSelectedVisual1.Name = "m_BtnUseSelectedVisual1";
            this.m_BtnUseSelectedVisual1.Size = new System.Drawing.Size(72, 22);
            this.m_BtnUseSelectedVisual1.TabIndex = 2;
            this.m_BtnUseSelectedVisual1.Text = "Use selected";
            this.m_BtnUseSelectedVisual1.UseVisualStyleBackColor = true;
            this.m_BtnUseSelectedVisual1.Click += new System.EventHandler(this.SelectResource_Click);
            // 
            // m_BtnRemoveVisual1List
            // 
            this.m_BtnRemoveVisual1List.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnRemoveVisual1List.Location = new System.Drawing.Point(272, 2);
            this.m_BtnRemoveVisual1List.Margin = new System.Windows.Forms.Padding(8, 2, 8, 2);
            this.m_BtnRemoveVisual1List.Name = "m_BtnRemoveVisual1List";
            this.m_BtnRemoveVisual1List.Size = new System.Drawing.Size(72, 22);
            this.m_BtnRemoveVisual1List.TabIndex = 1;
            this.m_BtnRemoveVisual1List.Text = "Remove";
            this.m_BtnRemoveVisual1List.UseVisualStyleBackColor = true;
            this.m_BtnRemoveVisual1List.Click += new System.EventHandler(this.RemoveResource_Click);
            // 
            // m_BtnAddVisual1List
            // 
            this.m_BtnAddVisual1List.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnAddVisual1List.Location = new System.Drawing.Point(8, 2);
            this.m_BtnAddVisual1List.Margin = new System.Windows.Forms.Padding(8, 2, 8, 2);
            this.m_BtnAddVisual1List.Name = "m_BtnAddVisual1List";
            this.m_BtnAddVisual1List.Size = new System.Drawing.Size(72, 22);
            this.m_BtnAddVisual1List.TabIndex = 0;
            this.m_BtnAddVisual1List.Text = "Add";
            this.m_BtnAddVisual1List.UseVisualStyleBackColor = true;
            this.m_BtnAddVisual1List.Click += new System.EventHandler(this.AddResource_Click);
            // 
            // m_BtnReplaceVisual1
            // 
            this.m_BtnReplaceVisual1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnReplaceVisual1.Enabled = false;
            this.m_BtnReplaceVisual1.Location = new System.Drawing.Point(184, 2);
            this.m_BtnReplaceVisual1.Margin = new System.Windows.Forms.Padding(8, 2, 8, 2);
            this.m_BtnReplaceVisual1.Name = "m_BtnReplaceVisual1";
            this.m_BtnReplaceVisual1.Size = new System.Drawing.Size(72, 22);
            this.m_BtnReplaceVisual1.TabIndex = 3;
            this.m_BtnReplaceVisual1.Text = "Replace";
            this.m_BtnReplaceVisual1.UseVisualStyleBackColor = true;
            this.m_BtnReplaceVisual1.Click += new System.EventHandler(this.ReplaceResource_Click);
            // 
            // tabVisual2List
            // 
            this.tabVisual2List.Controls.Add(this.tableLayoutPanel8);
            this.tabVisual2List.Location = new System.Drawing.Point(4, 22);
            this.tabVisual2List.Name = "tabVisual2List";
            this.tabVisual2List.Size = new System.Drawing.Size(352, 164);
            this.tabVisual2List.TabIndex = 1;
            this.tabVisual2List.Text = "Visual 2 (Head)";
            this.tabVisual2List.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel8
            // 
            this.tableLayoutPanel8.ColumnCount = 1;
            this.tableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel8.Controls.Add(this.m_ListBoxVisual2List, 0, 0);
            this.tableLayoutPanel8.Controls.Add(this.tableLayoutPanel9, 0, 1);
            this.tableLayoutPanel8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel8.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel8.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel8.Name = "tableLayoutPanel8";
            this.tableLayoutPanel8.RowCount = 2;
            this.tableLayoutPanel8.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel8.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel8.Size = new System.Drawing.Size(352, 164);
            this.tableLayoutPanel8.TabIndex = 1;
            // 
            // m_ListBoxVisual2List
            // 
            this.m_ListBoxVisual2List.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_ListBoxVisual2List.FormattingEnabled = true;
            this.m_ListBoxVisual2List.Location = new System.Drawing.Point(3, 3);
            this.m_ListBoxVisual2List.Name = "m_ListBoxVisual2List";
            this.m_ListBoxVisual2List.Size = new System.Drawing.Size(346, 132);
            this.m_ListBoxVisual2List.TabIndex = 0;
            this.m_ListBoxVisual2List.SelectedIndexChanged += new System.EventHandler(this.SelectedIndex_Changed);
            // 
            // tableLayoutPanel9
            // 
            this.tableLayoutPanel9.ColumnCount = 4;
            this.tableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel9.Controls.Add(this.m_BtnUseSelectedVisual2, 1, 0);
            this.tableLayoutPanel9.Controls.Add(this.m_BtnRemoveVisual2List, 3, 0);
            this.tableLayoutPanel9.Controls.Add(this.m_BtnAddVisual2List, 0, 0);
            this.tableLayoutPanel9.Controls.Add(this.m_BtnReplaceVisual2, 2, 0);
            this.tableLayoutPanel9.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel9.Location = new System.Drawing.Point(0, 138);
            this.tableLayoutPanel9.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel9.Name = "tableLayoutPanel9";
            this.tableLayoutPanel9.RowCount = 1;
            this.tableLayoutPanel9.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel9.Size = new System.Drawing.Size(352, 26);
            this.tableLayoutPanel9.TabIndex = 1;
            // 
            // m_BtnUseSelectedVisual2
            // 
            this.m_BtnUseSelectedVisual2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnUseSelectedVisual2.Enabled = false;
            this.m_BtnUseSelectedVisual2.Location = new System.Drawing.Point(96, 2);
            this.m_BtnUseSelectedVisual2.Margin = new System.Windows.Forms.Padding(8, 2, 8, 2);
            this.m_BtnUseSelectedVisual2.Name = "m_BtnUseSelectedVisual2";
            this.m_BtnUseSelectedVisual2.Size = new System.Drawing.Size(72, 22);
            this.m_BtnUseSelectedVisual2.TabIndex = 2;
            this.m_BtnUseSelectedVisual2.Text = "Use selected";
            this.m_BtnUseSelectedVisual2.UseVisualStyleBackColor = true;
            this.m_BtnUseSelectedVisual2.Click += new System.EventHandler(this.SelectResource_Click);
            // 
            // m_BtnRemoveVisual2List
            // 
            this.m_BtnRemoveVisual2List.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnRemoveVisual2List.Location = new System.Drawing.Point(272, 2);
            this.m_BtnRemoveVisual2List.Margin = new System.Windows.Forms.Padding(8, 2, 8, 2);
            this.m_BtnRemoveVisual2List.Name = "m_BtnRemoveVisual2List";
            this.m_BtnRemoveVisual2List.Size = new System.Drawing.Size(72, 22);
            this.m_BtnRemoveVisual2List.TabIndex = 1;
            this.m_BtnRemoveVisual2List.Text = "Remove";
            this.m_BtnRemoveVisual2List.UseVisualStyleBackColor = true;
            this.m_BtnRemoveVisual2List.Click += new System.EventHandler(this.RemoveResource_Click);
            // 
            // m_BtnAddVisual2List
            // 
            this.m_BtnAddVisual2List.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnAddVisual2List.Location = new System.Drawing.Point(8, 2);
            this.m_BtnAddVisual2List.Margin = new System.Windows.Forms.Padding(8, 2, 8, 2);
            this.m_BtnAddVisual2List.Name = "m_BtnAddVisual2List";
            this.m_BtnAddVisual2List.Size = new System.Drawing.Size(72, 22);
            this.m_BtnAddVisual2List.TabIndex = 0;
            this.m_BtnAddVisual2List.Text = "Add";
            this.m_BtnAddVisual2List.UseVisualStyleBackColor = true;
            this.m_BtnAddVisual2List.Click += new System.EventHandler(this.AddResource_Click);
            // 
            // m_BtnReplaceVisual2
            // 
            this.m_BtnReplaceVisual2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnReplaceVisual2.Enabled = false;
            this.m_BtnReplaceVisual2.Location = new System.Drawing.Point(184, 2);
            this.m_BtnReplaceVisual2.Margin = new System.Windows.Forms.Padding(8, 2, 8, 2);
            this.m_BtnReplaceVisual2.Name = "m_BtnReplaceVisual2";
            this.m_BtnReplaceVisual2.Size = new System.Drawing.Size(72, 22);
            this.m_BtnReplaceVisual2.TabIndex = 3;
            this.m_BtnReplaceVisual2.Text = "Replace";
            this.m_BtnReplaceVisual2.UseVisualStyleBackColor = true;
            this.m_BtnReplaceVisual2.Click += new System.EventHandler(this.ReplaceResource_Click);
            // 
            // tabVisual3List
            // 
            this.tabVisual3List.Controls.Add(this.tableLayoutPanel6);
            this.tabVisual3List.Location = new System.Drawing.Point(4, 22);
            this.tabVisual3List.Name = "tabVisual3List";
            this.tabVisual3List.Size = new System.Drawing.Size(352, 164);
            this.tabVisual3List.TabIndex = 2;
            this.tabVisual3List.Text = "Visual 3 (Torso)";
            this.tabVisual3List.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel6
            // 
            this.tableLayoutPanel6.ColumnCount = 1;
            this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel6.Controls.Add(this.m_ListBoxVisual3List, 0, 0);
            this.tableLayoutPanel6.Controls.Add(this.tableLayoutPanel7, 0, 1);
            this.tableLayoutPanel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel6.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel6.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            this.tableLayoutPanel6.RowCount = 2;
            this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel6.Size = new System.Drawing.Size(352, 164);
            this.tableLayoutPanel6.TabIndex = 1;
            // 
            // m_ListBoxVisual3List
            // 
            this.m_ListBoxVisual3List.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_ListBoxVisual3List.FormattingEnabled = true;
            this.m_ListBoxVisual3List.Location = new System.Drawing.Point(3, 3);
            this.m_ListBoxVisual3List.Name = "m_ListBoxVisual3List";
            this.m_ListBoxVisual3List.Size = new System.Drawing.Size(346, 132);
            this.m_ListBoxVisual3List.TabIndex = 0;
            this.m_ListBoxVisual3List.SelectedIndexChanged += new System.EventHandler(this.SelectedIndex_Changed);
            // 
            // tableLayoutPanel7
            // 
            this.tableLayoutPanel7.ColumnCount = 4;
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel7.Controls.Add(this.m_BtnUseSelectedVisual3, 1, 0);
            this.tableLayoutPanel7.Controls.Add(this.m_BtnRemoveVisual3List, 3, 0);
            this.tableLayoutPanel7.Controls.Add(this.m_BtnAddVisual3List, 0, 0);
            this.tableLayoutPanel7.Controls.Add(this.m_BtnReplaceVisual3, 2, 0);
            this.tableLayoutPanel7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel7.Location = new System.Drawing.Point(0, 138);
            this.tableLayoutPanel7.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            this.tableLayoutPanel7.RowCount = 1;
            this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel7.Size = new System.Drawing.Size(352, 26);
            this.tableLayoutPanel7.TabIndex = 1;
            // 
            // m_BtnUseSelectedVisual3
            // 
            this.m_BtnUseSelectedVisual3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnUseSelectedVisual3.Enabled = false;
            this.m_BtnUseSelectedVisual3.Location = new System.Drawing.Point(96, 2);
            this.m_BtnUseSelectedVisual3.Margin = new System.Windows.Forms.Padding(8, 2, 8, 2);
            this.m_BtnUseSelectedVisual3.Name = "m_BtnUseSelectedVisual3";
            this.m_BtnUseSelectedVisual3.Size = new System.Drawing.Size(72, 22);
            this.m_BtnUseSelectedVisual3.TabIndex = 2;
            this.m_BtnUseSelectedVisual3.Text = "Use selected";
            this.m_BtnUseSelectedVisual3.UseVisualStyleBackColor = true;
            this.m_BtnUseSelectedVisual3.Click += new System.EventHandler(this.SelectResource_Click);
            // 
            // m_BtnRemoveVisual3List
            // 
            this.m_BtnRemoveVisual3List.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnRemoveVisual3List.Location = new System.Drawing.Point(272, 2);
            this.m_BtnRemoveVisual3List.Margin = new System.Windows.Forms.Padding(8, 2, 8, 2);
            this.m_BtnRemoveVisual3List.Name = "m_BtnRemoveVisual3List";
            this.m_BtnRemoveVisual3List.Size = new System.Drawing.Size(72, 22);
            this.m_BtnRemoveVisual3List.TabIndex = 1;
            this.m_BtnRemoveVisual3List.Text = "Remove";
            this.m_BtnRemoveVisual3List.UseVisualStyleBackColor = true;
            this.m_BtnRemoveVisual3List.Click += new System.EventHandler(this.RemoveResource_Click);
            // 
            // m_BtnAddVisual3List
            // 
            this.m_BtnAddVisual3List.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnAddVisual3List.Location = new System.Drawing.Point(8, 2);
            this.m_BtnAddVisual3List.Margin = new System.Windows.Forms.Padding(8, 2, 8, 2);
            this.m_BtnAddVisual3List.Name = "m_BtnAddVisual3List";
            this.m_BtnAddVisual3List.Size = new System.Drawing.Size(72, 22);
            this.m_BtnAddVisual3List.TabIndex = 0;
            this.m_BtnAddVisual3List.Text = "Add";
            this.m_BtnAddVisual3List.UseVisualStyleBackColor = true;
            this.m_BtnAddVisual3List.Click += new System.EventHandler(this.AddResource_Click);
            // 
            // m_BtnReplaceVisual3
            // 
            this.m_BtnReplaceVisual3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnReplaceVisual3.Enabled = false;
            this.m_BtnReplaceVisual3.Location = new System.Drawing.Point(184, 2);
            this.m_BtnReplaceVisual3.Margin = new System.Windows.Forms.Padding(8, 2, 8, 2);
            this.m_BtnReplaceVisual3.Name = "m_BtnReplaceVisual3";
            this.m_BtnReplaceVisual3.Size = new System.Drawing.Size(72, 22);
            this.m_BtnReplaceVisual3.TabIndex = 3;
            this.m_BtnReplaceVisual3.Text = "Replace";
            this.m_BtnReplaceVisual3.UseVisualStyleBackColor = true;
            this.m_BtnReplaceVisual3.Click += new System.EventHandler(this.ReplaceResource_Click);
            // 
            // tabVisual4List
            // 
            this.tabVisual4List.Controls.Add(this.tableLayoutPanel10);
            this.tabVisual4List.Location = new System.Drawing.Point(4, 22);
            this.tabVisual4List.Name = "tabVisual4List";
            this.tabVisual4List.Size = new System.Drawing.Size(352, 164);
            this.tabVisual4List.TabIndex = 3;
            this.tabVisual4List.Text = "Visual 4 (Arms)";
            this.tabVisual4List.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel10
            // 
            this.tableLayoutPanel10.ColumnCount = 1;
            this.tableLayoutPanel10.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel10.Controls.Add(this.m_ListBoxVisual4List, 0, 0);
            this.tableLayoutPanel10.Controls.Add(this.tableLayoutPanel11, 0, 1);
            this.tableLayoutPanel10.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel10.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel10.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel10.Name = "tableLayoutPanel10";
            this.tableLayoutPanel10.RowCount = 2;
            this.tableLayoutPanel10.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel10.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel10.Size = new System.Drawing.Size(352, 164);
            this.tableLayoutPanel10.TabIndex = 1;
            // 
            // m_ListBoxVisual4List
            // 
            this.m_ListBoxVisual4List.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_ListBoxVisual4List.FormattingEnabled = true;
            this.m_ListBoxVisual4List.Location = new System.Drawing.Point(3, 3);
            this.m_ListBoxVisual4List.Name = "m_ListBoxVisual4List";
            this.m_ListBoxVisual4List.Size = new System.Drawing.Size(346, 132);
            this.m_ListBoxVisual4List.TabIndex = 0;
            this.m_ListBoxVisual4List.SelectedIndexChanged += new System.EventHandler(this.SelectedIndex_Changed);
            // 
            // tableLayoutPanel11
            // 
            this.tableLayoutPanel11.ColumnCount = 4;
            this.tableLayoutPanel11.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel11.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel11.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel11.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel11.Controls.Add(this.m_BtnUseSelectedVisual4, 1, 0);
            this.tableLayoutPanel11.Controls.Add(this.m_BtnRemoveVisual4List, 3, 0);
            this.tableLayoutPanel11.Controls.Add(this.m_BtnAddVisual4List, 0, 0);
            this.tableLayoutPanel11.Controls.Add(this.m_BtnReplaceVisual4, 2, 0);
            this.tableLayoutPanel11.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel11.Location = new System.Drawing.Point(0, 138);
            this.tableLayoutPanel11.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel11.Name = "tableLayoutPanel11";
            this.tableLayoutPanel11.RowCount = 1;
            this.tableLayoutPanel11.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel11.Size = new System.Drawing.Size(352, 26);
            this.tableLayoutPanel11.TabIndex = 1;
            // 
            // m_BtnUseSelectedVisual4
            // 
            this.m_BtnUseSelectedVisual4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnUseSelectedVisual4.Enabled = false;
            this.m_BtnUseSelectedVisual4.Location = new System.Drawing.Point(96, 2);
            this.m_BtnUseSelectedVisual4.Margin = new System.Windows.Forms.Padding(8, 2, 8, 2);
            this.m_BtnUseSelectedVisual4.Name = "m_BtnUseSelectedVisual4";
            this.m_BtnUseSelectedVisual4.Size = new System.Drawing.Size(72, 22);
            this.m_BtnUseSelectedVisual4.TabIndex = 2;
            this.m_BtnUseSelectedVisual4.Text = "Use selected";
            this.m_BtnUseSelectedVisual4.UseVisualStyleBackColor = true;
            this.m_BtnUseSelectedVisual4.Click += new System.EventHandler(this.SelectResource_Click);
            // 
            // m_BtnRemoveVisual4List
            // 
            this.m_BtnRemoveVisual4List.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnRemoveVisual4List.Location = new System.Drawing.Point(272, 2);
            this.m_BtnRemoveVisual4List.Margin = new System.Windows.Forms.Padding(8, 2, 8, 2);
            this.m_BtnRemoveVisual4List.Name = "m_BtnRemoveVisual4List";
            this.m_BtnRemoveVisual4List.Size = new System.Drawing.Size(72, 22);
            this.m_BtnRemoveVisual4List.TabIndex = 1;
            this.m_BtnRemoveVisual4List.Text = "Remove";
            this.m_BtnRemoveVisual4List.UseVisualStyleBackColor = true;
            this.m_BtnRemoveVisual4List.Click += new System.EventHandler(this.RemoveResource_Click);
            // 
            // m_BtnAddVisual4List
            // 
            this.m_BtnAddVisual4List.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnAddVisual4List.Location = new System.Drawing.Point(8, 2);
            this.m_BtnAddVisual4List.Margin = new System.Windows.Forms.Padding(8, 2, 8, 2);
            this.m_BtnAddVisual4List.Name = "m_BtnAddVisual4List";
            this.m_BtnAddVisual4List.Size = new System.Drawing.Size(72, 22);
            this.m_BtnAddVisual4List.TabIndex = 0;
            this.m_BtnAddVisual4List.Text = "Add";
            this.m_BtnAddVisual4List.UseVisualStyleBackColor = true;
            this.m_BtnAddVisual4List.Click += new System.EventHandler(this.AddResource_Click);
            // 
            // m_BtnReplaceVisual4
            // 
            this.m_BtnReplaceVisual4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnReplaceVisual4.Enabled = false;
            this.m_BtnReplaceVisual4.Location = new System.Drawing.Point(184, 2);
            this.m_BtnReplaceVisual4.Margin = new System.Windows.Forms.Padding(8, 2, 8, 2);
            this.m_BtnReplaceVisual4.Name = "m_BtnReplaceVisual4";
            this.m_BtnReplaceVisual4.Size = new System.Drawing.Size(72, 22);
            this.m_BtnReplaceVisual4.TabIndex = 3;
            this.m_BtnReplaceVisual4.Text = "Replace";
            this.m_BtnReplaceVisual4.UseVisualStyleBackColor = true;
            this.m_BtnReplaceVisual4.Click += new System.EventHandler(this.ReplaceResource_Click);
            // 
            // tabVisual5List
            // 
            this.tabVisual5List.Controls.Add(this.tableLayoutPanel34);
            this.tabVisual5List.Location = new System.Drawing.Point(4, 22);
            this.tabVisual5List.Name = "tabVisual5List";
            this.tabVisual5List.Size = new System.Drawing.Size(352, 164);
            this.tabVisual5List.TabIndex = 0;
            this.tabVisual5List.Text = "Visual 5 (Trousers)";
            this.tabVisual5List.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel34
            // 
            this.tableLayoutPanel34.ColumnCount = 1;
            this.tableLayoutPanel34.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel34.Controls.Add(this.m_ListBoxVisual5List, 0, 0);
            this.tableLayoutPanel34.Controls.Add(this.tableLayoutPanel35, 0, 1);
            this.tableLayoutPanel34.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel34.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel34.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel34.Name = "tableLayoutPanel34";
            this.tableLayoutPanel34.RowCount = 2;
            this.tableLayoutPanel34.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel34.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel34.Size = new System.Drawing.Size(352, 164);
            this.tableLayoutPanel34.TabIndex = 2;
            // 
            // m_ListBoxVisual5List
            // 
            this.m_ListBoxVisual5List.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_ListBoxVisual5List.FormattingEnabled = true;
            this.m_ListBoxVisual5List.Location = new System.Drawing.Point(3, 3);
            this.m_ListBoxVisual5List.Name = "m_ListBoxVisual5List";
            this.m_ListBoxVisual5List.Size = new System.Drawing.Size(346, 132);
            this.m_ListBoxVisual5List.TabIndex = 0;
            this.m_ListBoxVisual5List.SelectedIndexChanged += new System.EventHandler(this.SelectedIndex_Changed);
            // 
            // tableLayoutPanel35
            // 
            this.tableLayoutPanel35.ColumnCount = 4;
            this.tableLayoutPanel35.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel35.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel35.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel35.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel35.Controls.Add(this.m_BtnUseSelectedVisual5, 1, 0);
            this.tableLayoutPanel35.Controls.Add(this.m_BtnRemoveVisual5List, 3, 0);
            this.tableLayoutPanel35.Controls.Add(this.m_BtnAddVisual5List, 0, 0);
            this.tableLayoutPanel35.Controls.Add(this.m_BtnReplaceVisual5, 2, 0);
            this.tableLayoutPanel35.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel35.Location = new System.Drawing.Point(0, 138);
            this.tableLayoutPanel35.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel35.Name = "tableLayoutPanel35";
            this.tableLayoutPanel35.RowCount = 1;
            this.tableLayoutPanel35.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel35.Size = new System.Drawing.Size(352, 26);
            this.tableLayoutPanel35.TabIndex = 1;
            // 
            // m_BtnUseSelectedVisual5
            // 
            this.m_BtnUseSelectedVisual5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnUseSelectedVisual5.Enabled = false;
            this.m_BtnUseSelectedVisual5.Location = new System.Drawing.Point(96, 2);
            this.m_BtnUseSelectedVisual5.Margin = new System.Windows.Forms.Padding(8, 2, 8, 2);
            this.m_BtnUseSelectedVisual5.Name = "m_BtnUseSelectedVisual5";
            this.m_BtnUseSelectedVisual5.Size = new System.Drawing.Size(72, 22);
            this.m_BtnUseSelectedVisual5.TabIndex = 2;
            this.m_BtnUseSelectedVisual5.Text = "Use selected";
            this.m_BtnUseSelectedVisual5.UseVisualStyleBackColor = true;
            this.m_BtnUseSelectedVisual5.Click += new System.EventHandler(this.SelectResource_Click);
            // 
            // m_BtnRemoveVisual5List
            // 
            this.m_BtnRemoveVisual5List.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnRemoveVisual5List.Location = new System.Drawing.Point(272, 2);
            this.m_BtnRemoveVisual5List.Margin = new System.Windows.Forms.Padding(8, 2, 8, 2);
            this.m_BtnRemoveVisual5List.Name = "m_BtnRemoveVisual5List";
            this.m_BtnRemoveVisual5List.Size = new System.Drawing.Size(72, 22);
            this.m_BtnRemoveVisual5List.TabIndex = 1;
            this.m_BtnRemoveVisual5List.Text = "Remove";
            this.m_BtnRemoveVisual5List.UseVisualStyleBackColor = true;
            this.m_BtnRemoveVisual5List.Click += new System.EventHandler(this.RemoveResource_Click);
            // 
            // m_BtnAddVisual5List
            // 
            this.m_BtnAddVisual5List.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnAddVisual5List.Location = new System.Drawing.Point(8, 2);
            this.m_BtnAddVisual5List.Margin = new System.Windows.Forms.Padding(8, 2, 8, 2);
            this.m_BtnAddVisual5List.Name = "m_BtnAddVisual5List";
            this.m_BtnAddVisual5List.Size = new System.Drawing.Size(72, 22);
            this.m_BtnAddVisual5List.TabIndex = 0;
            this.m_BtnAddVisual5List.Text = "Add";
            this.m_BtnAddVisual5List.UseVisualStyleBackColor = true;
            this.m_BtnAddVisual5List.Click += new System.EventHandler(this.AddResource_Click);
            // 
            // m_BtnReplaceVisual5
            // 
            this.m_BtnReplaceVisual5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnReplaceVisual5.Enabled = false;
            this.m_BtnReplaceVisual5.Location = new System.Drawing.Point(184, 2);
            this.m_BtnReplaceVisual5.Margin = new System.Windows.Forms.Padding(8, 2, 8, 2);
            this.m_BtnReplaceVisual5.Name = "m_BtnReplaceVisual5";
            this.m_BtnReplaceVisual5.Size = new System.Drawing.Size(72, 22);
            this.m_BtnReplaceVisual5.TabIndex = 3;
            this.m_BtnReplaceVisual5.Text = "Replace";
            this.m_BtnReplaceVisual5.UseVisualStyleBackColor = true;
            this.m_BtnReplaceVisual5.Click += new System.EventHandler(this.ReplaceResource_Click);
            // 
            // tabVisual6List
            // 
            this.tabVisual6List.Controls.Add(this.tableLayoutPanel36);
            this.tabVisual6List.Location = new System.Drawing.Point(4, 22);
            this.tabVisual6List.Name = "tabVisual6List";
            this.tabVisual6List.Size = new System.Drawing.Size(352, 164);
            this.tabVisual6List.TabIndex = 7;
            this.tabVisual6List.Text = "Visual 6 (Boots)";
            this.tabVisual6List.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel36
            // 
            this.tableLayoutPanel36.ColumnCount = 1;
            this.tableLayoutPanel36.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel36.Controls.Add(this.m_ListBoxVisual6List, 0, 0);
            this.tableLayoutPanel36.Controls.Add(this.tableLayoutPanel37, 0, 1);
            this.tableLayoutPanel36.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel36.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel36.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel36.Name = "tableLayoutPanel36";
            this.tableLayoutPanel36.RowCount = 2;
            this.tableLayoutPanel36.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel36.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel36.Size = new System.Drawing.Size(352, 164);
            this.tableLayoutPanel36.TabIndex = 2;
            // 
            // m_ListBoxVisual6List
            // 
            this.m_ListBoxVisual6List.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_ListBoxVisual6List.FormattingEnabled = true;
            this.m_ListBoxVisual6List.Location = new System.Drawing.Point(3, 3);
            this.m_ListBoxVisual6List.Name = "m_ListBoxVisual6List";
            this.m_ListBoxVisual6List.Size = new System.Drawing.Size(346, 132);
            this.m_ListBoxVisual6List.TabIndex = 0;
            this.m_ListBoxVisual6List.SelectedIndexChanged += new System.EventHandler(this.SelectedIndex_Changed);
            // 
            // tableLayoutPanel37
            // 
            this.tableLayoutPanel37.ColumnCount = 4;
            this.tableLayoutPanel37.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.InitializeComponentPart2();
            this.InitializeComponentPart3();
            this.InitializeComponentPart4();
        }
    }
}
