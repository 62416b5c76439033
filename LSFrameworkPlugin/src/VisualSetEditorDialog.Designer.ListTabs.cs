#if(DEBUG)
#define PROFILE
#endif
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;


using BelraLor.Controls;

using WeifenLuo.WinFormsUI.Docking;

using BelraLor;


using AlnoTix;


using Timer = System.Windows.Forms.Timer;

namespace DortaLor
{
    public partial class VisualSetEditorDialog : DockContentControl, IUpdateable
    {
        #region Windows Form Designer generated code

        private void InitializeComponentPart2()
        {
            this.tableLayoutPanel37.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel37.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel37.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel37.Controls.Add(this.m_BtnUseSelectedVisual6, 1, 0);
            this.tableLayoutPanel37.Controls.Add(this.m_BtnRemoveVisual6List, 3, 0);
            this.tableLayoutPanel37.Controls.Add(this.m_BtnAddVisual6List, 0, 0);
            this.tableLayoutPanel37.Controls.Add(this.m_BtnReplaceVisual6, 2, 0);
            this.tableLayoutPanel37.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel37.Location = new System.Drawing.Point(0, 138);
            this.tableLayoutPanel37.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel37.Name = "tableLayoutPanel37";
            this.tableLayoutPanel37.RowCount = 1;
            this.tableLayoutPanel37.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel37.Size = new System.Drawing.Size(352, 26);
            this.tableLayoutPanel37.TabIndex = 1;
            // 
            // m_BtnUseSelectedVisual6
            // 
            this.m_BtnUseSelectedVisual6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnUseSelectedVisual6.Enabled = false;
            this.m_BtnUseSelectedVisual6.Location = new System.Drawing.Point(96, 2);
            this.m_BtnUseSelectedVisual6.Margin = new System.Windows.Forms.Padding(8,2,8,2);
            this.m_BtnUseSelectedVisual6.Name = "m_BtnUseSelectedVisual6";
            this.m_BtnUseSelectedVisual6.Size = new System.Drawing.Size(72, 22);
            this.m_BtnUseSelectedVisual6.TabIndex = 2;
            this.m_BtnUseSelectedVisual6.Text = "Use selected";
            this.m_BtnUseSelectedVisual6.UseVisualStyleBackColor = true;
            this.m_BtnUseSelectedVisual6.Click += new System.EventHandler(this.SelectResource_Click);
            // 
            // m_BtnRemoveVisual6List
            // 
            this.m_BtnRemoveVisual6List.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnRemoveVisual6List.Location = new System.Drawing.Point(272, 2);
            this.m_BtnRemoveVisual6List.Margin = new System.Windows.Forms.Padding(8,2,8,2);
            this.m_BtnRemoveVisual6List.Name = "m_BtnRemoveVisual6List";
            this.m_BtnRemoveVisual6List.Size = new System.Drawing.Size(72, 22);
            this.m_BtnRemoveVisual6List.TabIndex = 1;
            this.m_BtnRemoveVisual6List.Text = "Remove";
            this.m_BtnRemoveVisual6List.UseVisualStyleBackColor = true;
            this.m_BtnRemoveVisual6List.Click += new System.EventHandler(this.RemoveResource_Click);
            // 
            // m_BtnAddVisual6List
            // 
            this.m_BtnAddVisual6List.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnAddVisual6List.Location = new System.Drawing.Point(8, 2);
            this.m_BtnAddVisual6List.Margin = new System.Windows.Forms.Padding(8,2,8,2);
            this.m_BtnAddVisual6List.Name = "m_BtnAddVisual6List";
            this.m_BtnAddVisual6List.Size = new System.Drawing.Size(72, 22);
            this.m_BtnAddVisual6List.TabIndex = 0;
            this.m_BtnAddVisual6List.Text = "Add";
            this.m_BtnAddVisual6List.UseVisualStyleBackColor = true;
            this.m_BtnAddVisual6List.Click += new System.EventHandler(this.AddResource_Click);
            // 
            // m_BtnReplaceVisual6
            // 
            this.m_BtnReplaceVisual6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnReplaceVisual6.Enabled = false;
            this.m_BtnReplaceVisual6.Location = new System.Drawing.Point(184, 2);
            this.m_BtnReplaceVisual6.Margin = new System.Windows.Forms.Padding(8,2,8,2);
            this.m_BtnReplaceVisual6.Name = "m_BtnReplaceVisual6";
            this.m_BtnReplaceVisual6.Size = new System.Drawing.Size(72, 22);
            this.m_BtnReplaceVisual6.TabIndex = 3;
            this.m_BtnReplaceVisual6.Text = "Replace";
            this.m_BtnReplaceVisual6.UseVisualStyleBackColor = true;
            this.m_BtnReplaceVisual6.Click += new System.EventHandler(this.ReplaceResource_Click);
            // 
            // tabVisual7List
            // 
            this.tabVisual7List.Controls.Add(this.tableLayoutPanel38);
            this.tabVisual7List.Location = new System.Drawing.Point(4, 22);
            this.tabVisual7List.Name = "tabVisual7List";
            this.tabVisual7List.Size = new System.Drawing.Size(352, 164);
            this.tabVisual7List.TabIndex = 8;
            this.tabVisual7List.Text = "Visual 7 (Beard)";
            this.tabVisual7List.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel38
            // 
            this.tableLayoutPanel38.ColumnCount = 1;
            this.tableLayoutPanel38.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel38.Controls.Add(this.m_ListBoxVisual7List, 0, 0);
            this.tableLayoutPanel38.Controls.Add(this.tableLayoutPanel39, 0, 1);
            this.tableLayoutPanel38.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel38.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel38.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel38.Name = "tableLayoutPanel38";
            this.tableLayoutPanel38.RowCount = 2;
            this.tableLayoutPanel38.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel38.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel38.Size = new System.Drawing.Size(352, 164);
            this.tableLayoutPanel38.TabIndex = 2;
            // 
            // m_ListBoxVisual7List
            // 
            this.m_ListBoxVisual7List.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_ListBoxVisual7List.FormattingEnabled = true;
            this.m_ListBoxVisual7List.Location = new System.Drawing.Point(3, 3);
            this.m_ListBoxVisual7List.Name = "m_ListBoxVisual7List";
            this.m_ListBoxVisual7List.Size = new System.Drawing.Size(346, 132);
            this.m_ListBoxVisual7List.TabIndex = 0;
            this.m_ListBoxVisual7List.SelectedIndexChanged += new System.EventHandler(this.SelectedIndex_Changed);
            // 
            // tableLayoutPanel39
            // 
            this.tableLayoutPanel39.ColumnCount = 4;
            this.tableLayoutPanel39.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel39.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel39.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel39.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel39.Controls.Add(this.m_BtnUseSelectedVisual7, 1, 0);
            this.tableLayoutPanel39.Controls.Add(this.m_BtnRemoveVisual7List, 3, 0);
            this.tableLayoutPanel39.Controls.Add(this.m_BtnAddVisual7List, 0, 0);
            this.tableLayoutPanel39.Controls.Add(this.m_BtnReplaceVisual7, 2, 0);
            this.tableLayoutPanel39.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel39.Location = new System.Drawing.Point(0, 138);
            this.tableLayoutPanel39.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel39.Name = "tableLayoutPanel39";
            this.tableLayoutPanel39.RowCount = 1;
            this.tableLayoutPanel39.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel39.Size = new System.Drawing.Size(352, 26);
            this.tableLayoutPanel39.TabIndex = 1;
            // 
            // m_BtnUseSelectedVisual7
            // 
            this.m_BtnUseSelectedVisual7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnUseSelectedVisual7.Enabled = false;
            this.m_BtnUseSelectedVisual7.Location = new System.Drawing.Point(96, 2);
            this.m_BtnUseSelectedVisual7.Margin = new System.Windows.Forms.Padding(8,2,8,2);
            this.m_BtnUseSelectedVisual7.Name = "m_BtnUseSelectedVisual7";
            this.m_BtnUseSelectedVisual7.Size = new System.Drawing.Size(72, 22);
            this.m_BtnUseSelectedVisual7.TabIndex = 2;
            this.m_BtnUseSelectedVisual7.Text = "Use selected";
            this.m_BtnUseSelectedVisual7.UseVisualStyleBackColor = true;
            this.m_BtnUseSelectedVisual7.Click += new System.EventHandler(this.SelectResource_Click);
            // 
            // m_BtnRemoveVisual7List
            // 
            this.m_BtnRemoveVisual7List.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnRemoveVisual7List.Location = new System.Drawing.Point(272, 2);
            this.m_BtnRemoveVisual7List.Margin = new System.Windows.Forms.Padding(8,2,8,2);
            this.m_BtnRemoveVisual7List.Name = "m_BtnRemoveVisual7List";
            this.m_BtnRemoveVisual7List.Size = new System.Drawing.Size(72, 22);
            this.m_BtnRemoveVisual7List.TabIndex = 1;
            this.m_BtnRemoveVisual7List.Text = "Remove";
            this.m_BtnRemoveVisual7List.UseVisualStyleBackColor = true;
            this.m_BtnRemoveVisual7List.Click += new System.EventHandler(this.RemoveResource_Click);
            // 
            // m_BtnAddVisual7List
            // 
            this.m_BtnAddVisual7List.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnAddVisual7List.Location = new System.Drawing.Point(8, 2);
            this.m_BtnAddVisual7List.Margin = new System.Windows.Forms.Padding(8,2,8,2);
            this.m_BtnAddVisual7List.Name = "m_BtnAddVisual7List";
            this.m_BtnAddVisual7List.Size = new System.Drawing.Size(72, 22);
            this.m_BtnAddVisual7List.TabIndex = 0;
            this.m_BtnAddVisual7List.Text = "Add";
            this.m_BtnAddVisual7List.UseVisualStyleBackColor = true;
            this.m_BtnAddVisual7List.Click += new System.EventHandler(this.AddResource_Click);
            // 
            // m_BtnReplaceVisual7
            // 
            this.m_BtnReplaceVisual7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnReplaceVisual7.Enabled = false;
            this.m_BtnReplaceVisual7.Location = new System.Drawing.Point(184, 2);
            this.m_BtnReplaceVisual7.Margin = new System.Windows.Forms.Padding(8,2,8,2);
            this.m_BtnReplaceVisual7.Name = "m_BtnReplaceVisual7";
            this.m_BtnReplaceVisual7.Size = new System.Drawing.Size(72, 22);
            this.m_BtnReplaceVisual7.TabIndex = 3;
            this.m_BtnReplaceVisual7.Text = "Replace";
            this.m_BtnReplaceVisual7.UseVisualStyleBackColor = true;
            this.m_BtnReplaceVisual7.Click += new System.EventHandler(this.ReplaceResource_Click);
            // 
            // tabVisual8List
            // 
            this.tabVisual8List.Controls.Add(this.tableLayoutPanel40);
            this.tabVisual8List.Location = new System.Drawing.Point(4, 22);
            this.tabVisual8List.Name = "tabVisual8List";
            this.tabVisual8List.Size = new System.Drawing.Size(352, 164);
            this.tabVisual8List.TabIndex = 9;
            this.tabVisual8List.Text = "Visual 8";
            this.tabVisual8List.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel40
            // 
            this.tableLayoutPanel40.ColumnCount = 1;
            this.tableLayoutPanel40.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel40.Controls.Add(this.m_ListBoxVisual8List, 0, 0);
            this.tableLayoutPanel40.Controls.Add(this.tableLayoutPanel41, 0, 1);
            this.tableLayoutPanel40.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel40.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel40.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel40.Name = "tableLayoutPanel40";
            this.tableLayoutPanel40.RowCount = 2;
            this.tableLayoutPanel40.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel40.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel40.Size = new System.Drawing.Size(352, 164);
            this.tableLayoutPanel40.TabIndex = 2;
            // 
            // m_ListBoxVisual8List
            // 
            this.m_ListBoxVisual8List.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_ListBoxVisual8List.FormattingEnabled = true;
            this.m_ListBoxVisual8List.Location = new System.Drawing.Point(3, 3);
            this.m_ListBoxVisual8List.Name = "m_ListBoxVisual8List";
            this.m_ListBoxVisual8List.Size = new System.Drawing.Size(346, 132);
            this.m_ListBoxVisual8List.TabIndex = 0;
            this.m_ListBoxVisual8List.SelectedIndexChanged += new System.EventHandler(this.SelectedIndex_Changed);
            // 
            // tableLayoutPanel41
            // 
            this.tableLayoutPanel41.ColumnCount = 4;
            this.tableLayoutPanel41.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel41.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel41.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel41.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel41.Controls.Add(this.m_BtnUseSelectedVisual8, 1, 0);
            this.tableLayoutPanel41.Controls.Add(this.m_BtnRemoveVisual8List, 3, 0);
            this.tableLayoutPanel41.Controls.Add(this.m_BtnAddVisual8List, 0, 0);
            this.tableLayoutPanel41.Controls.Add(this.m_BtnReplaceVisual8, 2, 0);
            this.tableLayoutPanel41.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel41.Location = new System.Drawing.Point(0, 138);
            this.tableLayoutPanel41.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel41.Name = "tableLayoutPanel41";
            this.tableLayoutPanel41.RowCount = 1;
            this.tableLayoutPanel41.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel41.Size = new System.Drawing.Size(352, 26);
            this.tableLayoutPanel41.TabIndex = 1;
            // 
            // m_BtnUseSelectedVisual8
            // 
            this.m_BtnUseSelectedVisual8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnUseSelectedVisual8.Enabled = false;
            this.m_BtnUseSelectedVisual8.Location = new System.Drawing.Point(96, 2);
            this.m_BtnUseSelectedVisual8.Margin = new System.Windows.Forms.Padding(8,2,8,2);
            this.m_BtnUseSelectedVisual8.Name = "m_BtnUseSelectedVisual8";
            this.m_BtnUseSelectedVisual8.Size = new System.Drawing.Size(72, 22);
            this.m_BtnUseSelectedVisual8.TabIndex = 2;
            this.m_BtnUseSelectedVisual8.Text = "Use selected";
            this.m_BtnUseSelectedVisual8.UseVisualStyleBackColor = true;
            this.m_BtnUseSelectedVisual8.Click += new System.EventHandler(this.SelectResource_Click);
            // 
            // m_BtnRemoveVisual8List
            // 
            this.m_BtnRemoveVisual8List.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnRemoveVisual8List.Location = new System.Drawing.Point(272, 2);
            this.m_BtnRemoveVisual8List.Margin = new System.Windows.Forms.Padding(8,2,8,2);
            this.m_BtnRemoveVisual8List.Name = "m_BtnRemoveVisual8List";
            this.m_BtnRemoveVisual8List.Size = new System.Drawing.Size(72, 22);
            this.m_BtnRemoveVisual8List.TabIndex = 1;
            this.m_BtnRemoveVisual8List.Text = "Remove";
            this.m_BtnRemoveVisual8List.UseVisualStyleBackColor = true;
            this.m_BtnRemoveVisual8List.Click += new System.EventHandler(this.RemoveResource_Click);
            // 
            // m_BtnAddVisual8List
            // 
            this.m_BtnAddVisual8List.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnAddVisual8List.Location = new System.Drawing.Point(8, 2);
            this.m_BtnAddVisual8List.Margin = new System.Windows.Forms.Padding(8,2,8,2);
            this.m_BtnAddVisual8List.Name = "m_BtnAddVisual8List";
            this.m_BtnAddVisual8List.Size = new System.Drawing.Size(72, 22);
            this.m_BtnAddVisual8List.TabIndex = 0;
            this.m_BtnAddVisual8List.Text = "Add";
            this.m_BtnAddVisual8List.UseVisualStyleBackColor = true;
            this.m_BtnAddVisual8List.Click += new System.EventHandler(this.AddResource_Click);
            // 
            // m_BtnReplaceVisual8
            // 
            this.m_BtnReplaceVisual8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnReplaceVisual8.Enabled = false;
            this.m_BtnReplaceVisual8.Location = new System.Drawing.Point(184, 2);
            this.m_BtnReplaceVisual8.Margin = new System.Windows.Forms.Padding(8,2,8,2);
            this.m_BtnReplaceVisual8.Name = "m_BtnReplaceVisual8";
            this.m_BtnReplaceVisual8.Size = new System.Drawing.Size(72, 22);
            this.m_BtnReplaceVisual8.TabIndex = 3;
            this.m_BtnReplaceVisual8.Text = "Replace";
            this.m_BtnReplaceVisual8.UseVisualStyleBackColor = true;
            this.m_BtnReplaceVisual8.Click += new System.EventHandler(this.ReplaceResource_Click);
            // 
            // tabVisual9List
            // 
            this.tabVisual9List.Controls.Add(this.tableLayoutPanel42);
            this.tabVisual9List.Location = new System.Drawing.Point(4, 22);
            this.tabVisual9List.Name = "tabVisual9List";
            this.tabVisual9List.Size = new System.Drawing.Size(352, 164);
            this.tabVisual9List.TabIndex = 10;
            this.tabVisual9List.Text = "Visual 9";
            this.tabVisual9List.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel42
            // 
            this.tableLayoutPanel42.ColumnCount = 1;
            this.tableLayoutPanel42.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel42.Controls.Add(this.m_ListBoxVisual9List, 0, 0);
            this.tableLayoutPanel42.Controls.Add(this.tableLayoutPanel43, 0, 1);
            this.tableLayoutPanel42.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel42.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel42.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel42.Name = "tableLayoutPanel42";
            this.tableLayoutPanel42.RowCount = 2;
            this.tableLayoutPanel42.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel42.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel42.Size = new System.Drawing.Size(352, 164);
            this.tableLayoutPanel42.TabIndex = 2;
            // 
            // m_ListBoxVisual9List
            // 
            this.m_ListBoxVisual9List.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_ListBoxVisual9List.FormattingEnabled = true;
            this.m_ListBoxVisual9List.Location = new System.Drawing.Point(3, 3);
            this.m_ListBoxVisual9List.Name = "m_ListBoxVisual9List";
            this.m_ListBoxVisual9List.Size = new System.Drawing.Size(346, 132);
            this.m_ListBoxVisual9List.TabIndex = 0;
            this.m_ListBoxVisual9List.SelectedIndexChanged += new System.EventHandler(this.SelectedIndex_Changed);
            // 
            // tableLayoutPanel43
            // 
            this.tableLayoutPanel43.ColumnCount = 4;
            this.tableLayoutPanel43.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel43.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel43.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel43.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel43.Controls.Add(this.m_BtnUseSelectedVisual9, 1, 0);
            this.tableLayoutPanel43.Controls.Add(this.m_BtnRemoveVisual9List, 3, 0);
            this.tableLayoutPanel43.Controls.Add(this.m_BtnAddVisual9List, 0, 0);
            this.tableLayoutPanel43.Controls.Add(this.m_BtnReplaceVisual9, 2, 0);
            this.tableLayoutPanel43.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel43.Location = new System.Drawing.Point(0, 138);
            this.tableLayoutPanel43.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel43.Name = "tableLayoutPanel43";
            this.tableLayoutPanel43.RowCount = 1;
            this.tableLayoutPanel43.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel43.Size = new System.Drawing.Size(352, 26);
            this.tableLayoutPanel43.TabIndex = 1;
            // 
            // m_BtnUseSelectedVisual9
            // 
            this.m_BtnUseSelectedVisual9.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnUseSelectedVisual9.Enabled = false;
            this.m_BtnUseSelectedVisual9.Location = new System.Drawing.Point(96, 2);
            this.m_BtnUseSelectedVisual9.Margin = new System.Windows.Forms.Padding(8,2,8,2);
            this.m_BtnUseSelectedVisual9.Name = "m_BtnUseSelectedVisual9";
            this.m_BtnUseSelectedVisual9.Size = new System.Drawing.Size(72, 22);
            this.m_BtnUseSelectedVisual9.TabIndex = 2;
            this.m_BtnUseSelectedVisual9.Text = "Use selected";
            this.m_BtnUseSelectedVisual9.UseVisualStyleBackColor = true;
            this.m_BtnUseSelectedVisual9.Click += new System.EventHandler(this.SelectResource_Click);
            // 
            // m_BtnRemoveVisual9List
            // 
            this.m_BtnRemoveVisual9List.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnRemoveVisual9List.Location = new System.Drawing.Point(272, 2);
            this.m_BtnRemoveVisual9List.Margin = new System.Windows.Forms.Padding(8,2,8,2);
            this.m_BtnRemoveVisual9List.Name = "m_BtnRemoveVisual9List";
            this.m_BtnRemoveVisual9List.Size = new System.Drawing.Size(72, 22);
            this.m_BtnRemoveVisual9List.TabIndex = 1;
            this.m_BtnRemoveVisual9List.Text = "Remove";
            this.m_BtnRemoveVisual9List.UseVisualStyleBackColor = true;
            this.m_BtnRemoveVisual9List.Click += new System.EventHandler(this.RemoveResource_Click);
            // 
            // m_BtnAddVisual9List
            // 
            this.m_BtnAddVisual9List.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnAddVisual9List.Location = new System.Drawing.Point(8, 2);
            this.m_BtnAddVisual9List.Margin = new System.Windows.Forms.Padding(8,2,8,2);
            this.m_BtnAddVisual9List.Name = "m_BtnAddVisual9List";
            this.m_BtnAddVisual9List.Size = new System.Drawing.Size(72, 22);
            this.m_BtnAddVisual9List.TabIndex = 0;
            this.m_BtnAddVisual9List.Text = "Add";
            this.m_BtnAddVisual9List.UseVisualStyleBackColor = true;
            this.m_BtnAddVisual9List.Click += new System.EventHandler(this.AddResource_Click);
            // 
            // m_BtnReplaceVisual9
            // 
            this.m_BtnReplaceVisual9.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnReplaceVisual9.Enabled = false;
            this.m_BtnReplaceVisual9.Location = new System.Drawing.Point(184, 2);
            this.m_BtnReplaceVisual9.Margin = new System.Windows.Forms.Padding(8,2,8,2);
            this.m_BtnReplaceVisual9.Name = "m_BtnReplaceVisual9";
            this.m_BtnReplaceVisual9.Size = new System.Drawing.Size(72, 22);
            this.m_BtnReplaceVisual9.TabIndex = 3;
            this.m_BtnReplaceVisual9.Text = "Replace";
            this.m_BtnReplaceVisual9.UseVisualStyleBackColor = true;
            this.m_BtnReplaceVisual9.Click += new System.EventHandler(this.ReplaceResource_Click);
            // 
            // tabColor1List
            // 
            this.tabColor1List.Controls.Add(this.tableLayoutPanel14);
            this.tabColor1List.Location = new System.Drawing.Point(4, 22);
            this.tabColor1List.Name = "tabColor1List";
            this.tabColor1List.Size = new System.Drawing.Size(352, 164);
            this.tabColor1List.TabIndex = 4;
            this.tabColor1List.Text = "Color 1 List (Skin)";
            this.tabColor1List.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel14
            // 
            this.tableLayoutPanel14.ColumnCount = 1;
            this.tableLayoutPanel14.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel14.Controls.Add(this.tableLayoutPanel15, 0, 1);
            this.tableLayoutPanel14.Controls.Add(this.m_DataGridViewColor1List, 0, 0);
            this.tableLayoutPanel14.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel14.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel14.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel14.Name = "tableLayoutPanel14";
            this.tableLayoutPanel14.RowCount = 2;
            this.tableLayoutPanel14.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel14.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel14.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel14.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel14.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel14.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel14.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel14.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel14.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel14.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel14.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel14.Size = new System.Drawing.Size(352, 164);
            this.tableLayoutPanel14.TabIndex = 1;
            // 
            // tableLayoutPanel15
            // 
            this.tableLayoutPanel15.ColumnCount = 4;
            this.tableLayoutPanel15.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel15.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel15.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel15.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel15.Controls.Add(this.m_BtnUseSelectedColor1, 1, 0);
            this.tableLayoutPanel15.Controls.Add(this.m_BtnRemoveColor1, 3, 0);
            this.tableLayoutPanel15.Controls.Add(this.m_BtnAddColor1, 0, 0);
            this.tableLayoutPanel15.Controls.Add(this.m_BtnReplaceColor1, 2, 0);
            this.tableLayoutPanel15.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel15.Location = new System.Drawing.Point(0, 138);
            this.tableLayoutPanel15.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel15.Name = "tableLayoutPanel15";
            this.tableLayoutPanel15.RowCount = 1;
            this.tableLayoutPanel15.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel15.Size = new System.Drawing.Size(352, 26);
            this.tableLayoutPanel15.TabIndex = 1;
            // 
            // m_BtnUseSelectedColor1
            // 
            this.m_BtnUseSelectedColor1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnUseSelectedColor1.Enabled = false;
            this.m_BtnUseSelectedColor1.Location = new System.Drawing.Point(96, 2);
            this.m_BtnUseSelectedColor1.Margin = new System.Windows.Forms.Padding(8,2,8,2);
            this.m_BtnUseSelectedColor1.Name = "m_BtnUseSelectedColor1";
            this.m_BtnUseSelectedColor1.Size = new System.Drawing.Size(72, 22);
            this.m_BtnUseSelectedColor1.TabIndex = 2;
            this.m_BtnUseSelectedColor1.Text = "Use selected";
            this.m_BtnUseSelectedColor1.UseVisualStyleBackColor = true;
            this.m_BtnUseSelectedColor1.Click += new System.EventHandler(this.SelectColor_Click);
            // 
            // m_BtnRemoveColor1
            // 
            this.m_BtnRemoveColor1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnRemoveColor1.Location = new System.Drawing.Point(272, 2);
            this.m_BtnRemoveColor1.Margin = new System.Windows.Forms.Padding(8,2,8,2);
            this.m_BtnRemoveColor1.Name = "m_BtnRemoveColor1";
            this.m_BtnRemoveColor1.Size = new System.Drawing.Size(72, 22);
            this.m_BtnRemoveColor1.TabIndex = 1;
            this.m_BtnRemoveColor1.Text = "Remove";
            this.m_BtnRemoveColor1.UseVisualStyleBackColor = true;
            this.m_BtnRemoveColor1.Click += new System.EventHandler(this.RemoveColor_Click);
            // 
            // m_BtnAddColor1
            // 
            this.m_BtnAddColor1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnAddColor1.Location = new System.Drawing.Point(8, 2);
            this.m_BtnAddColor1.Margin = new System.Windows.Forms.Padding(8,2,8,2);
            this.m_BtnAddColor1.Name = "m_BtnAddColor1";
            this.m_BtnAddColor1.Size = new System.Drawing.Size(72, 22);
            this.m_BtnAddColor1.TabIndex = 0;
            this.m_BtnAddColor1.Text = "Add";
            this.m_BtnAddColor1.UseVisualStyleBackColor = true;
            this.m_BtnAddColor1.Click += new System.EventHandler(this.AddColor_Click);
            // 
            // m_BtnReplaceColor1
            // 
            this.m_BtnReplaceColor1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnReplaceColor1.Enabled = false;
            this.m_BtnReplaceColor1.Location = new System.Drawing.Point(184, 2);
            this.m_BtnReplaceColor1.Margin = new System.Windows.Forms.Padding(8,2,8,2);
            this.m_BtnReplaceColor1.Name = "m_BtnReplaceColor1";
            this.m_BtnReplaceColor1.Size = new System.Drawing.Size(72, 22);
            this.m_BtnReplaceColor1.TabIndex = 3;
            this.m_BtnReplaceColor1.Text = "Replace";
            this.m_BtnReplaceColor1.UseVisualStyleBackColor = true;
            this.m_BtnReplaceColor1.Click += new System.EventHandler(this.ReplaceColor_Click);
            // 
            // m_DataGridViewColor1List
            // 
            this.m_DataGridViewColor1List.AllowUserToAddRows = false;
            this.m_DataGridViewColor1List.AllowUserToDeleteRows = false;
            this.m_DataGridViewColor1List.AllowUserToResizeColumns = false;
            this.m_DataGridViewColor1List.AllowUserToResizeRows = false;
            this.m_DataGridViewColor1List.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.m_DataGridViewColor1List.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_DataGridViewColor1List.ColumnHeadersVisible = false;
            this.m_DataGridViewColor1List.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnColor1List});
            this.m_DataGridViewColor1List.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_DataGridViewColor1List.Location = new System.Drawing.Point(3, 3);
            this.m_DataGridViewColor1List.MultiSelect = false;
            this.m_DataGridViewColor1List.Name = "m_DataGridViewColor1List";
            this.m_DataGridViewColor1List.ReadOnly = true;
            this.m_DataGridViewColor1List.RowHeadersVisible = false;
            this.m_DataGridViewColor1List.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.m_DataGridViewColor1List.Size = new System.Drawing.Size(346, 132);
            this.m_DataGridViewColor1List.TabIndex = 0;
            this.m_DataGridViewColor1List.SelectionChanged += new System.EventHandler(this.SelectedColorIndex_Changed);
            // 
            // ColumnColor1List
            // 
            this.ColumnColor1List.HeaderText = "Color 1 List";
            this.ColumnColor1List.Name = "ColumnColor1List";
            this.ColumnColor1List.ReadOnly = true;
            // 
            // tabColor2List
            // 
            this.tabColor2List.Controls.Add(this.tableLayoutPanel21);
            this.tabColor2List.Location = new System.Drawing.Point(4, 22);
            this.tabColor2List.Name = "tabColor2List";
            this.tabColor2List.Size = new System.Drawing.Size(352, 164);
            this.tabColor2List.TabIndex = 5;
            this.tabColor2List.Text = "Color 2 List (Hair)";
            this.tabColor2List.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel21
            // 
            this.tableLayoutPanel21.ColumnCount = 1;
            this.tableLayoutPanel21.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel21.Controls.Add(this.tableLayoutPanel22, 0, 1);
            this.tableLayoutPanel21.Controls.Add(this.m_DataGridViewColor2List, 0, 0);
            this.tableLayoutPanel21.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel21.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel21.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel21.Name = "tableLayoutPanel21";
            this.tableLayoutPanel21.RowCount = 2;
            this.tableLayoutPanel21.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel21.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel21.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel21.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel21.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel21.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel21.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel21.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel21.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel21.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel21.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel21.Size = new System.Drawing.Size(352, 164);
            this.tableLayoutPanel21.TabIndex = 1;
            // 
            // tableLayoutPanel22
            // 
            this.tableLayoutPanel22.ColumnCount = 4;
            this.tableLayoutPanel22.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel22.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel22.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel22.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel22.Controls.Add(this.m_BtnUseSelectedColor2, 1, 0);
            this.tableLayoutPanel22.Controls.Add(this.m_BtnRemoveColor2, 3, 0);
            this.tableLayoutPanel22.Controls.Add(this.m_BtnAddColor2, 0, 0);
            this.tableLayoutPanel22.Controls.Add(this.m_BtnReplaceColor2, 2, 0);
            this.tableLayoutPanel22.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel22.Location = new System.Drawing.Point(0, 138);
            this.tableLayoutPanel22.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel22.Name = "tableLayoutPanel22";
            this.tableLayoutPanel22.RowCount = 1;
            this.tableLayoutPanel22.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel22.Size = new System.Drawing.Size(352, 26);
            this.tableLayoutPanel22.TabIndex = 1;
            // 
            // m_BtnUseSelectedColor2
            // 
            this.m_BtnUseSelectedColor2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnUseSelectedColor2.Enabled = false;
            this.m_BtnUseSelectedColor2.Location = new System.Drawing.Point(96, 2);
            this.m_BtnUseSelectedColor2.Margin = new System.Windows.Forms.Padding(8,2,8,2);
            this.m_BtnUseSelectedColor2.Name = "m_BtnUseSelectedColor2";
            this.m_BtnUseSelectedColor2.Size = new System.Drawing.Size(72, 22);
            this.m_BtnUseSelectedColor2.TabIndex = 2;
            this.m_BtnUseSelectedColor2.Text = "Use selected";
            this.m_BtnUseSelectedColor2.UseVisualStyleBackColor = true;
            this.m_BtnUseSelectedColor2.Click += new System.EventHandler(this.SelectColor_Click);
            // 
            // m_BtnRemoveColor2
            // 
            this.m_BtnRemoveColor2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnRemoveColor2.Location = new System.Drawing.Point(272, 2);
            this.m_BtnRemoveColor2.Margin = new System.Windows.Forms.Padding(8,2,8,2);
            this.m_BtnRemoveColor2.Name = "m_BtnRemoveColor2";
            this.m_BtnRemoveColor2.Size = new System.Drawing.Size(72, 22);
            this.m_BtnRemoveColor2.TabIndex = 1;
            this.m_BtnRemoveColor2.Text = "Remove";
            this.m_BtnRemoveColor2.UseVisualStyleBackColor = true;
            this.m_BtnRemoveColor2.Click += new System.EventHandler(this.RemoveColor_Click);
            // 
            // m_BtnAddColor2
            // 
            this.m_BtnAddColor2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnAddColor2.Location = new System.Drawing.Point(8, 2);
            this.m_BtnAddColor2.Margin = new System.Windows.Forms.Padding(8,2,8,2);
            this.m_BtnAddColor2.Name = "m_BtnAddColor2";
            this.m_BtnAddColor2.Size = new System.Drawing.Size(72, 22);
            this.m_BtnAddColor2.TabIndex = 0;
            this.m_BtnAddColor2.Text = "Add";
            this.m_BtnAddColor2.UseVisualStyleBackColor = true;
            this.m_BtnAddColor2.Click += new System.EventHandler(this.AddColor_Click);
            // 
            // m_BtnReplaceColor2
            // 
            this.m_BtnReplaceColor2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnReplaceColor2.Enabled = false;
            this.m_BtnReplaceColor2.Location = new System.Drawing.Point(184, 2);
            this.m_BtnReplaceColor2.Margin = new System.Windows.Forms.Padding(8,2,8,2);
            this.m_BtnReplaceColor2.Name = "m_BtnReplaceColor2";
            this.m_BtnReplaceColor2.Size = new System.Drawing.Size(72, 22);
            this.m_BtnReplaceColor2.TabIndex = 3;
            this.m_BtnReplaceColor2.Text = "Replace";
            this.m_BtnReplaceColor2.UseVisualStyleBackColor = true;
            this.m_BtnReplaceColor2.Click += new System.EventHandler(this.ReplaceColor_Click);
            // 
            // m_DataGridViewColor2List
            // 
            this.m_DataGridViewColor2List.AllowUserToAddRows = false;
            this.m_DataGridViewColor2List.AllowUserToDeleteRows = false;
            this.m_DataGridViewColor2List.AllowUserToResizeColumns = false;
            this.m_DataGridViewColor2List.AllowUserToResizeRows = false;
            this.m_DataGridViewColor2List.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.m_DataGridViewColor2List.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_DataGridViewColor2List.ColumnHeadersVisible = false;
            this.m_DataGridViewColor2List.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnColor2List});
            this.m_DataGridViewColor2List.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_DataGridViewColor2List.Location = new System.Drawing.Point(3, 3);
            this.m_DataGridViewColor2List.MultiSelect = false;
            this.m_DataGridViewColor2List.Name = "m_DataGridViewColor2List";
            this.m_DataGridViewColor2List.ReadOnly = true;
            this.m_DataGridViewColor2List.RowHeadersVisible = false;
            this.m_DataGridViewColor2List.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.m_DataGridViewColor2List.Size = new System.Drawing.Size(346, 132);
            this.m_DataGridViewColor2List.TabIndex = 0;
            this.m_DataGridViewColor2List.SelectionChanged += new System.EventHandler(this.SelectedColorIndex_Changed);
            // 
            // ColumnColor2List
            // 
            this.ColumnColor2List.HeaderText = "Color 2 List";
            this.ColumnColor2List.Name = "ColumnColor2List";
            this.ColumnColor2List.ReadOnly = true;
            // 
            // tabColor3List
            // 
            this.tabColor3List.Controls.Add(this.tableLayoutPanel23);
            this.tabColor3List.Location = new System.Drawing.Point(4, 22);
            this.tabColor3List.Name = "tabColor3List";
            this.tabColor3List.Size = new System.Drawing.Size(352, 164);
            this.tabColor3List.TabIndex = 6;
            this.tabColor3List.Text = "Color 3 List (Cloth)";
            this.tabColor3List.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel23
            // 
            this.tableLayoutPanel23.ColumnCount = 1;
            this.tableLayoutPanel23.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel23.Controls.Add(this.tableLayoutPanel24, 0, 1);
            this.tableLayoutPanel23.Controls.Add(this.m_DataGridViewColor3List, 0, 0);
            this.tableLayoutPanel23.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel23.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel23.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel23.Name = "tableLayoutPanel23";
            this.tableLayoutPanel23.RowCount = 2;
            this.tableLayoutPanel23.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel23.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel23.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel23.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel23.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel23.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel23.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel23.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel23.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel23.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel23.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel23.Size = new System.Drawing.Size(352, 164);
            this.tableLayoutPanel23.TabIndex = 1;
            // 
            // tableLayoutPanel24
            // 
            this.tableLayoutPanel24.ColumnCount = 4;
            this.tableLayoutPanel24.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel24.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel24.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel24.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel24.Controls.Add(this.m_BtnUseSelectedColor3, 1, 0);
            this.tableLayoutPanel24.Controls.Add(this.m_BtnRemoveColor3, 3, 0);
            this.tableLayoutPanel24.Controls.Add(this.m_BtnAddColor3, 0, 0);
            this.tableLayoutPanel24.Controls.Add(this.m_BtnReplaceColor3, 2, 0);
            this.tableLayoutPanel24.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel24.Location = new System.Drawing.Point(0, 138);
            this.tableLayoutPanel24.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel24.Name = "tableLayoutPanel24";
            this.tableLayoutPanel24.RowCount = 1;
            this.tableLayoutPanel24.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel24.Size = new System.Drawing.Size(352, 26);
            this.tableLayoutPanel24.TabIndex = 1;
            // 
            // m_BtnUseSelectedColor3
            // 
            this.m_BtnUseSelectedColor3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnUseSelectedColor3.Enabled = false;
            this.m_BtnUseSelectedColor3.Location = new System.Drawing.Point(96, 2);
            this.m_BtnUseSelectedColor3.Margin = new System.Windows.Forms.Padding(8,2,8,2);
            this.m_BtnUseSelectedColor3.Name = "m_BtnUseSelectedColor3";
            this.m_BtnUseSelectedColor3.Size = new System.Drawing.Size(72, 22);
            this.m_BtnUseSelectedColor3.TabIndex = 2;
            this.m_BtnUseSelectedColor3.Text = "Use selected";
            this.m_BtnUseSelectedColor3.UseVisualStyleBackColor = true;
            this.m_BtnUseSelectedColor3.Click += new System.EventHandler(this.SelectColor_Click);
            // 
            // m_BtnRemoveColor3
            // 
            this.m_BtnRemoveColor3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnRemoveColor3.Location = new System.Drawing.Point(272, 2);
            this.m_BtnRemoveColor3.Margin = new System.Windows.Forms.Padding(8,2,8,2);
            this.m_BtnRemoveColor3.Name = "m_BtnRemoveColor3";
            this.m_BtnRemoveColor3.Size = new System.Drawing.Size(72, 22);
            this.m_BtnRemoveColor3.TabIndex = 1;
            this.m_BtnRemoveColor3.Text = "Remove";
            this.m_BtnRemoveColor3.UseVisualStyleBackColor = true;
            this.m_BtnRemoveColor3.Click += new System.EventHandler(this.RemoveColor_Click);
            // 
            // m_BtnAddColor3
            // 
            this.m_BtnAddColor3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnAddColor3.Location = new System.Drawing.Point(8, 2);
            this.m_BtnAddColor3.Margin = new System.Windows.Forms.Padding(8,2,8,2);
            this.m_BtnAddColor3.Name = "m_BtnAddColor3";
            this.m_BtnAddColor3.Size = new System.Drawing.Size(72, 22);
            this.m_BtnAddColor3.TabIndex = 0;
            this.m_BtnAddColor3.Text = "Add";
            this.m_BtnAddColor3.UseVisualStyleBackColor = true;
            this.m_BtnAddColor3.Click += new System.EventHandler(this.AddColor_Click);
            // 
            // m_BtnReplaceColor3
            // 
            this.m_BtnReplaceColor3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnReplaceColor3.Enabled = false;
            this.m_BtnReplaceColor3.Location = new System.Drawing.Point(184, 2);
            this.m_BtnReplaceColor3.Margin = new System.Windows.Forms.Padding(8,2,8,2);
            this.m_BtnReplaceColor3.Name = "m_BtnReplaceColor3";
            this.m_BtnReplaceColor3.Size = new System.Drawing.Size(72, 22);
            this.m_BtnReplaceColor3.TabIndex = 3;
            this.m_BtnReplaceColor3.Text = "Replace";
            this.m_BtnReplaceColor3.UseVisualStyleBackColor = true;
            this.m_BtnReplaceColor3.Click += new System.EventHandler(this.ReplaceColor_Click);
            // 
            // m_DataGridViewColor3List
            // 
            this.m_DataGridViewColor3List.AllowUserToAddRows = false;
            this.m_DataGridViewColor3List.AllowUserToDeleteRows = false;
            this.m_DataGridViewColor3List.AllowUserToResizeColumns = false;
            this.m_DataGridViewColor3List.AllowUserToResizeRows = false;
            this.m_DataGridViewColor3List.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.m_DataGridViewColor3List.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_DataGridViewColor3List.ColumnHeadersVisible = false;
            this.m_DataGridViewColor3List.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnColor3List});
            this.m_DataGridViewColor3List.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_DataGridViewColor3List.Location = new System.Drawing.Point(3, 3);
            this.m_DataGridViewColor3List.MultiSelect = false;
            this.m_DataGridViewColor3List.Name = "m_DataGridViewColor3List";
            this.m_DataGridViewColor3List.ReadOnly = true;
            this.m_DataGridViewColor3List.RowHeadersVisible = false;
            this.m_DataGridViewColor3List.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.m_DataGridViewColor3List.Size = new System.Drawing.Size(346, 132);
            this.m_DataGridViewColor3List.TabIndex = 0;
            this.m_DataGridViewColor3List.SelectionChanged += new System.EventHandler(this.SelectedColorIndex_Changed);
            // 
            // ColumnColor3List
            // 
            this.ColumnColor3List.HeaderText = "Color 3 List";
            this.ColumnColor3List.Name = "ColumnColor3List";
            this.ColumnColor3List.ReadOnly = true;
            // 
            // panel1
            // 
            this.panel1.AutoSize = true;
            this.panel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel1.Controls.Add(this.tableRandom);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 197);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(370, 476);
            this.panel1.TabIndex = 1;
            // 
            // tableRandom
            // 
            this.tableRandom.ColumnCount = 2;
            this.tableRandom.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 125F));
            this.tableRandom.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableRandom.Controls.Add(this.tableLayoutPanel30, 1, 8);
            this.tableRandom.Controls.Add(this.tableLayoutPanel29, 1, 7);
            this.tableRandom.Controls.Add(this.tableLayoutPanel28, 1, 6);
            this.tableRandom.Controls.Add(this.tableLayoutPanel27, 1, 5);
            this.tableRandom.Controls.Add(this.tableLayoutPanel26, 1, 4);
            this.tableRandom.Controls.Add(this.m_BtnRandomVisual9, 0, 8);
            this.tableRandom.Controls.Add(this.m_BtnRandomVisual8, 0, 7);
            this.tableRandom.Controls.Add(this.m_BtnRandomVisual7, 0, 6);
            this.tableRandom.Controls.Add(this.m_BtnRandomVisual6, 0, 5);
            this.tableRandom.Controls.Add(this.m_BtnRandomVisual5, 0, 4);
            this.tableRandom.Controls.Add(this.tableLayoutPanel20, 1, 13);
            this.tableRandom.Controls.Add(this.tableLayoutPanel19, 1, 12);
            this.tableRandom.Controls.Add(this.tableLayoutPanel18, 1, 11);
            this.tableRandom.Controls.Add(this.tableLayoutPanel17, 1, 10);
            this.tableRandom.Controls.Add(this.m_BtnRandomColor5, 0, 13);
            this.tableRandom.Controls.Add(this.m_BtnRandomColor4, 0, 12);
            this.tableRandom.Controls.Add(this.m_BtnRandomColor3, 0, 11);
            this.tableRandom.Controls.Add(this.m_BtnRandomColor2, 0, 10);
            this.tableRandom.Controls.Add(this.tableLayoutPanel13, 1, 9);
            this.tableRandom.Controls.Add(this.m_BtnRandomColor1, 0, 9);
            this.tableRandom.Controls.Add(this.tableLayoutPanel5, 1, 3);
            this.tableRandom.Controls.Add(this.tableLayoutPanel4, 1, 1);
            this.tableRandom.Controls.Add(this.tableLayoutPanel3, 1, 2);
            this.tableRandom.Controls.Add(this.m_BtnRandomVisual4, 0, 3);
            this.tableRandom.Controls.Add(this.m_BtnRandomVisual2, 0, 1);
            this.tableRandom.Controls.Add(this.m_BtnRandomVisual3, 0, 2);
            this.tableRandom.Controls.Add(this.tableSelectVisual1Buttons, 1, 0);
            this.tableRandom.Controls.Add(this.m_BtnRandomVisual1, 0, 0);
            this.tableRandom.Controls.Add(this.tableLayoutPanel12, 1, 14);
            this.tableRandom.Controls.Add(this.tableLayoutPanel25, 0, 14);
            this.tableRandom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableRandom.Location = new System.Drawing.Point(0, 0);
            this.tableRandom.Name = "tableRandom";
            this.tableRandom.RowCount = 15;
            this.tableRandom.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 6.666514F));
        }


        #endregion
    }
}
