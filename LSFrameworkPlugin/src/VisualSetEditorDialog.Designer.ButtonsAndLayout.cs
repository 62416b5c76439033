/*
 * Wires the selector buttons to shared click handlers, arranges the panels and themes the preview
 * dock.
 */
using AlnoTix;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EditorFramework;
using DortaLor;
using BelraLor;
using BelraLor.Controls;
using System.Windows;
using Cyotek.Windows.Forms;

namespace DortaLor
{
    public partial class VisualSetEditorDialog : DockContentControl, IUpdateable
    {
        /// <summary>
        /// Every control used here must already be constructed.
        /// </summary>
        void InitializeComponentPart4()
        {
            WeifenLuo.WinFormsUI.Docking.DockPanelSkin dps = new WeifenLuo.WinFormsUI.Docking.DockPanelSkin();
            WeifenLuo.WinFormsUI.Docking.AutoHideStripSkin ahss = new WeifenLuo.WinFormsUI.Docking.AutoHideStripSkin();
            WeifenLuo.WinFormsUI.Docking.DockPanelGradient dpg = new WeifenLuo.WinFormsUI.Docking.DockPanelGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tg = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPaneStripSkin dpss = new WeifenLuo.WinFormsUI.Docking.DockPaneStripSkin();
            WeifenLuo.WinFormsUI.Docking.DockPaneStripGradient dpsg = new WeifenLuo.WinFormsUI.Docking.DockPaneStripGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tg2 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPanelGradient dpg2 = new WeifenLuo.WinFormsUI.Docking.DockPanelGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tg3 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPaneStripToolWindowGradient dpstwg = new WeifenLuo.WinFormsUI.Docking.DockPaneStripToolWindowGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tg4 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tg5 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPanelGradient dpg3 = new WeifenLuo.WinFormsUI.Docking.DockPanelGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tg6 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tg7 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VisualSetEditorDialog));
            this.m_BtnPrevColor1.Text = "<<";
            this.m_BtnPrevColor1.UseVisualStyleBackColor = true;
            this.m_BtnPrevColor1.Click += new System.EventHandler(this.PrevIndexColor_Click);
            // 
            // m_BtnClearColor1Random
            // 
            this.m_BtnClearColor1Random.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnClearColor1Random.Location = new System.Drawing.Point(228, 3);
            this.m_BtnClearColor1Random.Name = "m_BtnClearColor1Random";
            this.m_BtnClearColor1Random.Size = new System.Drawing.Size(14, 25);
            this.m_BtnClearColor1Random.TabIndex = 4;
            this.m_BtnClearColor1Random.Text = "X";
            this.m_BtnClearColor1Random.UseVisualStyleBackColor = true;
            this.m_BtnClearColor1Random.Click += new System.EventHandler(this.ClearRandomColor_Click);

            // 
            // m_BtnRandomColor1
            // 
            this.m_BtnRandomColor1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnRandomColor1.Location = new System.Drawing.Point(3, 282);
            this.m_BtnRandomColor1.Name = "m_BtnRandomColor1";
            this.m_BtnRandomColor1.Size = new System.Drawing.Size(119, 25);
            this.m_BtnRandomColor1.TabIndex = 13;
            this.m_BtnRandomColor1.Text = "Random Color 1";
            this.m_BtnRandomColor1.UseVisualStyleBackColor = true;
            this.m_BtnRandomColor1.Click += new System.EventHandler(this.RandomIndexColor_Click);

            // 
            // tableLayoutPanel5
            // 
            this.tableLayoutPanel5.ColumnCount = 4;
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel5.Controls.Add(this.m_BtnNextVisual4, 2, 0);
            this.tableLayoutPanel5.Controls.Add(this.m_BtnPrevVisual4, 0, 0);
            this.tableLayoutPanel5.Controls.Add(this.m_SelectedVisual4, 1, 0);
            this.tableLayoutPanel5.Controls.Add(this.m_BtnClearVisual4Random, 3, 0);
            this.tableLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel5.Location = new System.Drawing.Point(125, 93);
            this.tableLayoutPanel5.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            this.tableLayoutPanel5.RowCount = 1;
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel5.Size = new System.Drawing.Size(245, 31);
            this.tableLayoutPanel5.TabIndex = 11;
            // 
            // m_BtnNextVisual4
            // 
            this.m_BtnNextVisual4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnNextVisual4.Location = new System.Drawing.Point(188, 3);
            this.m_BtnNextVisual4.Name = "m_BtnNextVisual4";
            this.m_BtnNextVisual4.Size = new System.Drawing.Size(34, 25);
            this.m_BtnNextVisual4.TabIndex = 2;
            this.m_BtnNextVisual4.Text = ">>";
            this.m_BtnNextVisual4.UseVisualStyleBackColor = true;
            this.m_BtnNextVisual4.Click += new System.EventHandler(this.NextIndex_Click);
            // 
            // m_BtnPrevVisual4
            // 
            this.m_BtnPrevVisual4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnPrevVisual4.Location = new System.Drawing.Point(3, 3);
            this.m_BtnPrevVisual4.Name = "m_BtnPrevVisual4";
            this.m_BtnPrevVisual4.Size = new System.Drawing.Size(34, 25);
            this.m_BtnPrevVisual4.TabIndex = 0;
            this.m_BtnPrevVisual4.Text = "<<";
            this.m_BtnPrevVisual4.UseVisualStyleBackColor = true;
            this.m_BtnPrevVisual4.Click += new System.EventHandler(this.PrevIndex_Click);
            // 
            // m_SelectedVisual4
            // 
            this.m_SelectedVisual4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_SelectedVisual4.Location = new System.Drawing.Point(43, 3);
            this.m_SelectedVisual4.Name = "m_SelectedVisual4";
            this.m_SelectedVisual4.ReadOnly = true;
            this.m_SelectedVisual4.Size = new System.Drawing.Size(139, 20);
            this.m_SelectedVisual4.TabIndex = 3;
            // 
            // m_BtnClearVisual4Random
            // 
            this.m_BtnClearVisual4Random.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnClearVisual4Random.Location = new System.Drawing.Point(228, 3);
            this.m_BtnClearVisual4Random.Name = "m_BtnClearVisual4Random";
            this.m_BtnClearVisual4Random.Size = new System.Drawing.Size(14, 25);
            this.m_BtnClearVisual4Random.TabIndex = 4;
            this.m_BtnClearVisual4Random.Text = "X";
            this.m_BtnClearVisual4Random.UseVisualStyleBackColor = true;
            this.m_BtnClearVisual4Random.Click += new System.EventHandler(this.ClearRandom_Click);
            //
            // tableLayoutPanel4
            //
            this.tableLayoutPanel4.ColumnCount = 4;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel4.Controls.Add(this.m_BtnNextVisual2, 2, 0);
            this.tableLayoutPanel4.Controls.Add(this.m_BtnPrevVisual2, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.m_SelectedVisual2, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.m_BtnClearVisual2Random, 3, 0);
            this.tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel4.Location = new System.Drawing.Point(125, 31);
            this.tableLayoutPanel4.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 1;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel4.Size = new System.Drawing.Size(245, 31);
            this.tableLayoutPanel4.TabIndex = 10;
            // 
            // m_BtnNextVisual2
            // 
            this.m_BtnNextVisual2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnNextVisual2.Location = new System.Drawing.Point(188, 3);
            this.m_BtnNextVisual2.Name = "m_BtnNextVisual2";
            this.m_BtnNextVisual2.Size = new System.Drawing.Size(34, 25);
            this.m_BtnNextVisual2.TabIndex = 2;
            this.m_BtnNextVisual2.Text = ">>";
            this.m_BtnNextVisual2.UseVisualStyleBackColor = true;
            this.m_BtnNextVisual2.Click += new System.EventHandler(this.NextIndex_Click);
            // 
            // m_BtnPrevVisual2
            // 
            this.m_BtnPrevVisual2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnPrevVisual2.Location = new System.Drawing.Point(3, 3);
            this.m_BtnPrevVisual2.Name = "m_BtnPrevVisual2";
            this.m_BtnPrevVisual2.Size = new System.Drawing.Size(34, 25);
            this.m_BtnPrevVisual2.TabIndex = 0;
            this.m_BtnPrevVisual2.Text = "<<";
            this.m_BtnPrevVisual2.UseVisualStyleBackColor = true;
            this.m_BtnPrevVisual2.Click += new System.EventHandler(this.PrevIndex_Click);
            // 
            // m_SelectedVisual2
            // 
            this.m_SelectedVisual2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_SelectedVisual2.Location = new System.Drawing.Point(43, 3);
            this.m_SelectedVisual2.Name = "m_SelectedVisual2";
            this.m_SelectedVisual2.ReadOnly = true;
            this.m_SelectedVisual2.Size = new System.Drawing.Size(139, 20);
            this.m_SelectedVisual2.TabIndex = 3;
            // 
            // m_BtnClearVisual2Random
            // 
            this.m_BtnClearVisual2Random.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnClearVisual2Random.Location = new System.Drawing.Point(228, 3);
            this.m_BtnClearVisual2Random.Name = "m_BtnClearVisual2Random";
            this.m_BtnClearVisual2Random.Size = new System.Drawing.Size(14, 25);
            this.m_BtnClearVisual2Random.TabIndex = 4;
            this.m_BtnClearVisual2Random.Text = "X";
            this.m_BtnClearVisual2Random.UseVisualStyleBackColor = true;
            this.m_BtnClearVisual2Random.Click += new System.EventHandler(this.ClearRandom_Click);
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 4;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel3.Controls.Add(this.m_BtnNextVisual3, 2, 0);
            this.tableLayoutPanel3.Controls.Add(this.m_BtnPrevVisual3, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.m_SelectedVisual3, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.m_BtnClearVisual3Random, 3, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(125, 62);
            this.tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(245, 31);
            this.tableLayoutPanel3.TabIndex = 9;
            // 
            // m_BtnNextVisual3
            // 
            this.m_BtnNextVisual3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnNextVisual3.Location = new System.Drawing.Point(188, 3);
            this.m_BtnNextVisual3.Name = "m_BtnNextVisual3";
            this.m_BtnNextVisual3.Size = new System.Drawing.Size(34, 25);
            this.m_BtnNextVisual3.TabIndex = 2;
            this.m_BtnNextVisual3.Text = ">>";
            this.m_BtnNextVisual3.UseVisualStyleBackColor = true;
            this.m_BtnNextVisual3.Click += new System.EventHandler(this.NextIndex_Click);
            // 
            // m_BtnPrevVisual3
            // 
            this.m_BtnPrevVisual3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnPrevVisual3.Location = new System.Drawing.Point(3, 3);
            this.m_BtnPrevVisual3.Name = "m_BtnPrevVisual3";
            this.m_BtnPrevVisual3.Size = new System.Drawing.Size(34, 25);
            this.m_BtnPrevVisual3.TabIndex = 0;
            this.m_BtnPrevVisual3.Text = "<<";
            this.m_BtnPrevVisual3.UseVisualStyleBackColor = true;
            this.m_BtnPrevVisual3.Click += new System.EventHandler(this.PrevIndex_Click);
            // 
            // m_SelectedVisual3
            // 
            this.m_SelectedVisual3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_SelectedVisual3.Location = new System.Drawing.Point(43, 3);
            this.m_SelectedVisual3.Name = "m_SelectedVisual3";
            this.m_SelectedVisual3.ReadOnly = true;
            this.m_SelectedVisual3.Size = new System.Drawing.Size(139, 20);
            this.m_SelectedVisual3.TabIndex = 3;
            // 
            // m_BtnClearVisual3Random
            // 
            this.m_BtnClearVisual3Random.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnClearVisual3Random.Location = new System.Drawing.Point(228, 3);
            this.m_BtnClearVisual3Random.Name = "m_BtnClearVisual3Random";
            this.m_BtnClearVisual3Random.Size = new System.Drawing.Size(14, 25);
            this.m_BtnClearVisual3Random.TabIndex = 4;
            this.m_BtnClearVisual3Random.Text = "X";
            this.m_BtnClearVisual3Random.UseVisualStyleBackColor = true;
            this.m_BtnClearVisual3Random.Click += new System.EventHandler(this.ClearRandom_Click);
            // 
            // m_BtnRandomVisual4
            // 
            this.m_BtnRandomVisual4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnRandomVisual4.Location = new System.Drawing.Point(3, 96);
            this.m_BtnRandomVisual4.Name = "m_BtnRandomVisual4";
            this.m_BtnRandomVisual4.Size = new System.Drawing.Size(119, 25);
            this.m_BtnRandomVisual4.TabIndex = 6;
            this.m_BtnRandomVisual4.Text = "Random Visual 4";
            this.m_BtnRandomVisual4.UseVisualStyleBackColor = true;
            this.m_BtnRandomVisual4.Click += new System.EventHandler(this.RandomIndex_Click);
            // 
            // m_BtnRandomVisual2
            // 
            this.m_BtnRandomVisual2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnRandomVisual2.Location = new System.Drawing.Point(3, 34);
            this.m_BtnRandomVisual2.Name = "m_BtnRandomVisual2";
            this.m_BtnRandomVisual2.Size = new System.Drawing.Size(119, 25);
            this.m_BtnRandomVisual2.TabIndex = 4;
            this.m_BtnRandomVisual2.Text = "Random Visual 2";
            this.m_BtnRandomVisual2.UseVisualStyleBackColor = true;
            this.m_BtnRandomVisual2.Click += new System.EventHandler(this.RandomIndex_Click);
            // 
            // m_BtnRandomVisual3
            // 
            this.m_BtnRandomVisual3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnRandomVisual3.Location = new System.Drawing.Point(3, 65);
            this.m_BtnRandomVisual3.Name = "m_BtnRandomVisual3";
            this.m_BtnRandomVisual3.Size = new System.Drawing.Size(119, 25);
            this.m_BtnRandomVisual3.TabIndex = 2;
            this.m_BtnRandomVisual3.Text = "Random Visual 3";
            this.m_BtnRandomVisual3.UseVisualStyleBackColor = true;
            this.m_BtnRandomVisual3.Click += new System.EventHandler(this.RandomIndex_Click);
            // 
            // tableSelectVisual1Buttons
            // 
            this.tableSelectVisual1Buttons.ColumnCount = 4;
            this.tableSelectVisual1Buttons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableSelectVisual1Buttons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableSelectVisual1Buttons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableSelectVisual1Buttons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableSelectVisual1Buttons.Controls.Add(this.m_BtnNextVisual1, 2, 0);
            this.tableSelectVisual1Buttons.Controls.Add(this.m_BtnPrevVisual1, 0, 0);
            this.tableSelectVisual1Buttons.Controls.Add(this.m_SelectedVisual1, 1, 0);
            this.tableSelectVisual1Buttons.Controls.Add(this.m_BtnClearVisual1Random, 3, 0);
            this.tableSelectVisual1Buttons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableSelectVisual1Buttons.Location = new System.Drawing.Point(125, 0);
            this.tableSelectVisual1Buttons.Margin = new System.Windows.Forms.Padding(0);
            this.tableSelectVisual1Buttons.Name = "tableSelectVisual1Buttons";
            this.tableSelectVisual1Buttons.RowCount = 1;
            this.tableSelectVisual1Buttons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableSelectVisual1Buttons.Size = new System.Drawing.Size(245, 31);
            this.tableSelectVisual1Buttons.TabIndex = 0;
            // 
            // m_BtnNextVisual1
            // 
            this.m_BtnNextVisual1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnNextVisual1.Location = new System.Drawing.Point(188, 3);
            this.m_BtnNextVisual1.Name = "m_BtnNextVisual1";
            this.m_BtnNextVisual1.Size = new System.Drawing.Size(34, 25);
            this.m_BtnNextVisual1.TabIndex = 2;
            this.m_BtnNextVisual1.Text = ">>";
            this.m_BtnNextVisual1.UseVisualStyleBackColor = true;
            this.m_BtnNextVisual1.Click += new System.EventHandler(this.NextIndex_Click);
            // 
            // m_BtnPrevVisual1
            // 
            this.m_BtnPrevVisual1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnPrevVisual1.Location = new System.Drawing.Point(3, 3);
            this.m_BtnPrevVisual1.Name = "m_BtnPrevVisual1";
            this.m_BtnPrevVisual1.Size = new System.Drawing.Size(34, 25);
            this.m_BtnPrevVisual1.TabIndex = 0;
            this.m_BtnPrevVisual1.Text = "<<";
            this.m_BtnPrevVisual1.UseVisualStyleBackColor = true;
            this.m_BtnPrevVisual1.Click += new System.EventHandler(this.PrevIndex_Click);
            // 
            // m_SelectedVisual1
            // 
            this.m_SelectedVisual1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_SelectedVisual1.Location = new System.Drawing.Point(43, 3);
            this.m_SelectedVisual1.Name = "m_SelectedVisual1";
            this.m_SelectedVisual1.ReadOnly = true;
            this.m_SelectedVisual1.Size = new System.Drawing.Size(139, 20);
            this.m_SelectedVisual1.TabIndex = 3;
            // 
            // m_BtnClearVisual1Random
            // 
            this.m_BtnClearVisual1Random.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnClearVisual1Random.Location = new System.Drawing.Point(228, 3);
            this.m_BtnClearVisual1Random.Name = "m_BtnClearVisual1Random";
            this.m_BtnClearVisual1Random.Size = new System.Drawing.Size(14, 25);
            this.m_BtnClearVisual1Random.TabIndex = 4;
            this.m_BtnClearVisual1Random.Text = "X";
            this.m_BtnClearVisual1Random.UseVisualStyleBackColor = true;
            this.m_BtnClearVisual1Random.Click += new System.EventHandler(this.ClearRandom_Click);
            // 
            // m_BtnRandomVisual1
            // 
            this.m_BtnRandomVisual1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnRandomVisual1.Location = new System.Drawing.Point(3, 3);
            this.m_BtnRandomVisual1.Name = "m_BtnRandomVisual1";
            this.m_BtnRandomVisual1.Size = new System.Drawing.Size(119, 25);
            this.m_BtnRandomVisual1.TabIndex = 1;
            this.m_BtnRandomVisual1.Text = "Random Visual 1";
            this.m_BtnRandomVisual1.UseVisualStyleBackColor = true;
            this.m_BtnRandomVisual1.Click += new System.EventHandler(this.RandomIndex_Click);
            // 
            // tableLayoutPanel12
            // 
            this.tableLayoutPanel12.ColumnCount = 2;
            this.tableLayoutPanel12.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel12.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel12.Controls.Add(this.m_Random, 0, 0);
            this.tableLayoutPanel12.Controls.Add(this.m_BtnClearRandom, 1, 0);
            this.tableLayoutPanel12.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel12.Location = new System.Drawing.Point(125, 434);
            this.tableLayoutPanel12.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel12.Name = "tableLayoutPanel12";
            this.tableLayoutPanel12.RowCount = 1;
            this.tableLayoutPanel12.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel12.Size = new System.Drawing.Size(245, 42);
            this.tableLayoutPanel12.TabIndex = 12;
            // 
            // m_Random
            // 
            this.m_Random.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_Random.Location = new System.Drawing.Point(3, 6);
            this.m_Random.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this.m_Random.Name = "m_Random";
            this.m_Random.ReadOnly = true;
            this.m_Random.Size = new System.Drawing.Size(219, 20);
            this.m_Random.TabIndex = 0;
            // 
            // m_BtnClearRandom
            // 
            this.m_BtnClearRandom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnClearRandom.Location = new System.Drawing.Point(228, 3);
            this.m_BtnClearRandom.Name = "m_BtnClearRandom";
            this.m_BtnClearRandom.Size = new System.Drawing.Size(14, 36);
            this.m_BtnClearRandom.TabIndex = 1;
            this.m_BtnClearRandom.Text = "X";
            this.m_BtnClearRandom.UseVisualStyleBackColor = true;
            this.m_BtnClearRandom.Click += new System.EventHandler(this.ClearRandomAll_Click);
            // 
            // tableLayoutPanel25
            // 
            this.tableLayoutPanel25.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel25.ColumnCount = 2;
            this.tableLayoutPanel25.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 53.78151F));
            this.tableLayoutPanel25.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 46.21849F));
            this.tableLayoutPanel25.Controls.Add(this.m_BtnSet, 1, 0);
            this.tableLayoutPanel25.Controls.Add(this.m_BtnRandom, 0, 0);
            this.tableLayoutPanel25.Location = new System.Drawing.Point(3, 437);
            this.tableLayoutPanel25.Name = "tableLayoutPanel25";
            this.tableLayoutPanel25.RowCount = 1;
            this.tableLayoutPanel25.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel25.Size = new System.Drawing.Size(119, 36);
            this.tableLayoutPanel25.TabIndex = 23;
            // 
            // m_BtnSet
            // 
            this.m_BtnSet.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnSet.Location = new System.Drawing.Point(66, 3);
            this.m_BtnSet.Name = "m_BtnSet";
            this.m_BtnSet.Size = new System.Drawing.Size(50, 30);
            this.m_BtnSet.TabIndex = 9;
            this.m_BtnSet.Text = "Set...";
            this.m_BtnSet.UseVisualStyleBackColor = true;
            this.m_BtnSet.Click += new System.EventHandler(this.m_BtnSet_Click);
            // 
            // m_BtnRandom
            // 
            this.m_BtnRandom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnRandom.Location = new System.Drawing.Point(3, 3);
            this.m_BtnRandom.Name = "m_BtnRandom";
            this.m_BtnRandom.Size = new System.Drawing.Size(57, 30);
            this.m_BtnRandom.TabIndex = 8;
            this.m_BtnRandom.Text = "Random";
            this.m_BtnRandom.UseVisualStyleBackColor = true;
            this.m_BtnRandom.Click += new System.EventHandler(this.RandomAll_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(3, 3);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.tableLayoutPanel1);
            this.splitContainer1.Panel1MinSize = 300;
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.m_PreviewPanelPanel);
            this.splitContainer1.Size = new System.Drawing.Size(903, 676);
            this.splitContainer1.SplitterDistance = 376;
            this.splitContainer1.TabIndex = 0;
            // 
            // m_PreviewPanelPanel
            // 
            this.m_PreviewPanelPanel.ActiveAutoHideContent = null;
            this.m_PreviewPanelPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_PreviewPanelPanel.DockBackColor = System.Drawing.SystemColors.Control;
            this.m_PreviewPanelPanel.DocumentStyle = WeifenLuo.WinFormsUI.Docking.DocumentStyle.DockingSdi;
            this.m_PreviewPanelPanel.Location = new System.Drawing.Point(0, 0);
            this.m_PreviewPanelPanel.Margin = new System.Windows.Forms.Padding(0);
            this.m_PreviewPanelPanel.Name = "m_PreviewPanelPanel";
            this.m_PreviewPanelPanel.Size = new System.Drawing.Size(523, 676);
            dpg.EndColor = System.Drawing.SystemColors.ControlLight;
            dpg.StartColor = System.Drawing.SystemColors.ControlLight;
            ahss.DockStripGradient = dpg;
            tg.EndColor = System.Drawing.SystemColors.Control;
            tg.StartColor = System.Drawing.SystemColors.Control;
            tg.TextColor = System.Drawing.SystemColors.ControlDarkDark;
            ahss.TabGradient = tg;
            ahss.TextFont = new System.Drawing.Font("Segoe UI", 9F);
            dps.AutoHideStripSkin = ahss;
            tg2.EndColor = System.Drawing.SystemColors.ControlLightLight;
            tg2.StartColor = System.Drawing.SystemColors.ControlLightLight;
            tg2.TextColor = System.Drawing.SystemColors.ControlText;
            dpsg.ActiveTabGradient = tg2;
            dpg2.EndColor = System.Drawing.SystemColors.Control;
            dpg2.StartColor = System.Drawing.SystemColors.Control;
            dpsg.DockStripGradient = dpg2;
            tg3.EndColor = System.Drawing.SystemColors.ControlLight;
            tg3.StartColor = System.Drawing.SystemColors.ControlLight;
            tg3.TextColor = System.Drawing.SystemColors.ControlText;
            dpsg.InactiveTabGradient = tg3;
            dpss.DocumentGradient = dpsg;
            dpss.TextFont = new System.Drawing.Font("Segoe UI", 9F);
            tg4.EndColor = System.Drawing.SystemColors.ActiveCaption;
            tg4.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            tg4.StartColor = System.Drawing.SystemColors.GradientActiveCaption;
            tg4.TextColor = System.Drawing.SystemColors.ActiveCaptionText;
            dpstwg.ActiveCaptionGradient = tg4;
            tg5.EndColor = System.Drawing.SystemColors.Control;
            tg5.StartColor = System.Drawing.SystemColors.Control;
            tg5.TextColor = System.Drawing.SystemColors.ControlText;
            dpstwg.ActiveTabGradient = tg5;
            dpg3.EndColor = System.Drawing.SystemColors.ControlLight;
            dpg3.StartColor = System.Drawing.SystemColors.ControlLight;
            dpstwg.DockStripGradient = dpg3;
            tg6.EndColor = System.Drawing.SystemColors.InactiveCaption;
            tg6.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            tg6.StartColor = System.Drawing.SystemColors.GradientInactiveCaption;
            tg6.TextColor = System.Drawing.SystemColors.InactiveCaptionText;
            dpstwg.InactiveCaptionGradient = tg6;
            tg7.EndColor = System.Drawing.Color.Transparent;
            tg7.StartColor = System.Drawing.Color.Transparent;
            tg7.TextColor = System.Drawing.SystemColors.ControlDarkDark;
            dpstwg.InactiveTabGradient = tg7;
            dpss.ToolWindowGradient = dpstwg;
            dps.DockPaneStripSkin = dpss;
            // DockPanelSuite 3 draws through themes; the skin built above only keeps its colours.
            this.m_PreviewPanelPanel.Theme = new WeifenLuo.WinFormsUI.Docking.VS2015LightTheme();
            this.m_PreviewPanelPanel.TabIndex = 0;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.splitContainer1, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.flowLayoutPanel1, 0, 1);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(909, 709);
            this.tableLayoutPanel2.TabIndex = 1;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.m_BtnSave);
            this.flowLayoutPanel1.Controls.Add(this.m_BtnCancel);
            this.flowLayoutPanel1.Controls.Add(this.btnResources);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 682);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(909, 27);
            this.flowLayoutPanel1.TabIndex = 1;
            this.flowLayoutPanel1.WrapContents = false;
            // 
            // m_BtnSave
            // 
            this.m_BtnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_BtnSave.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_BtnSave.Location = new System.Drawing.Point(819, 3);
            this.m_BtnSave.Name = "m_BtnSave";
            this.m_BtnSave.Size = new System.Drawing.Size(87, 23);
            this.m_BtnSave.TabIndex = 0;
            this.m_BtnSave.Text = "Save";
            this.m_BtnSave.UseVisualStyleBackColor = true;
            this.m_BtnSave.Click += new System.EventHandler(this.OnSaveButtonClick);
            // 
            // m_BtnCancel
            // 
            this.m_BtnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_BtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_BtnCancel.Location = new System.Drawing.Point(726, 3);
            this.m_BtnCancel.Name = "m_BtnCancel";
            this.m_BtnCancel.Size = new System.Drawing.Size(87, 23);
            this.m_BtnCancel.TabIndex = 0;
            this.m_BtnCancel.Text = "Cancel";
            this.m_BtnCancel.UseVisualStyleBackColor = true;
            this.m_BtnCancel.Click += new System.EventHandler(this.Cancel_Click);
            // 
            // btnResources
            // 
            this.btnResources.Image = ((System.Drawing.Image)(resources.GetObject("btnResources.Image")));
            this.btnResources.Location = new System.Drawing.Point(691, 3);
            this.btnResources.Name = "btnResources";
            this.btnResources.Size = new System.Drawing.Size(29, 23);
            this.btnResources.TabIndex = 1;
            this.btnResources.UseVisualStyleBackColor = true;
            this.btnResources.Visible = false;
            // 
            // tableLayoutPanel16
            // 
            this.tableLayoutPanel16.ColumnCount = 4;
            this.tableLayoutPanel16.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel16.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel16.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel16.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel16.Controls.Add(this.textBox1, 1, 0);
            this.tableLayoutPanel16.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel16.Name = "tableLayoutPanel16";
            this.tableLayoutPanel16.RowCount = 1;
            this.tableLayoutPanel16.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel16.Size = new System.Drawing.Size(200, 100);
            this.tableLayoutPanel16.TabIndex = 0;
            // 
            // textBox1
            // 
            this.textBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox1.Location = new System.Drawing.Point(43, 3);
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new System.Drawing.Size(94, 20);
            this.textBox1.TabIndex = 5;
            // 
            // button1
            // 
            this.button1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.button1.Location = new System.Drawing.Point(-17, 3);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(34, 22);
            this.button1.TabIndex = 2;
            this.button1.Text = ">>";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // VisualSetEditorDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.HideOnClose = false;
            this.BackColor = System.Drawing.Color.GhostWhite;
            this.ClientSize = new System.Drawing.Size(909, 709);
            this.Controls.Add(this.tableLayoutPanel2);
            this.MinimumSize = new System.Drawing.Size(600, 400);
            this.Name = "VisualSetEditorDialog";
            this.Text = "Character Visualset";
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            tabControl.ResumeLayout(false);
            tabVisual1List.ResumeLayout(false);
            tableVisual1ListVerticalSplit.ResumeLayout(false);
            tableVisual1ButtonSplit.ResumeLayout(false);
            tabVisual2List.ResumeLayout(false);
            tableLayoutPanel8.ResumeLayout(false);
            tableLayoutPanel9.ResumeLayout(false);
            tabVisual3List.ResumeLayout(false);
            tableLayoutPanel6.ResumeLayout(false);
            tableLayoutPanel7.ResumeLayout(false);
            tabVisual4List.ResumeLayout(false);
            tableLayoutPanel10.ResumeLayout(false);
            tableLayoutPanel11.ResumeLayout(false);
            tabVisual5List.ResumeLayout(false);
            tableLayoutPanel34.ResumeLayout(false);
            tableLayoutPanel35.ResumeLayout(false);
            tabVisual6List.ResumeLayout(false);
            tableLayoutPanel36.ResumeLayout(false);
            tableLayoutPanel37.ResumeLayout(false);
            tabVisual7List.ResumeLayout(false);
            tableLayoutPanel38.ResumeLayout(false);
            tableLayoutPanel39.ResumeLayout(false);
            tabVisual8List.ResumeLayout(false);
            tableLayoutPanel40.ResumeLayout(false);
            tableLayoutPanel41.ResumeLayout(false);
            tabVisual9List.ResumeLayout(false);
            tableLayoutPanel42.ResumeLayout(false);
            tableLayoutPanel43.ResumeLayout(false);
            tabColor1List.ResumeLayout(false);
            tableLayoutPanel14.ResumeLayout(false);
            tableLayoutPanel15.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_DataGridViewColor1List)).EndInit();
            tabColor2List.ResumeLayout(false);
            tableLayoutPanel21.ResumeLayout(false);
            tableLayoutPanel22.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_DataGridViewColor2List)).EndInit();
            tabColor3List.ResumeLayout(false);
            tableLayoutPanel23.ResumeLayout(false);
            tableLayoutPanel24.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_DataGridViewColor3List)).EndInit();
            panel1.ResumeLayout(false);
            tableRandom.ResumeLayout(false);
            tableLayoutPanel30.ResumeLayout(false);
            tableLayoutPanel30.PerformLayout();
            tableLayoutPanel29.ResumeLayout(false);
            tableLayoutPanel29.PerformLayout();
            tableLayoutPanel28.ResumeLayout(false);
            tableLayoutPanel28.PerformLayout();
            tableLayoutPanel27.ResumeLayout(false);
            tableLayoutPanel27.PerformLayout();
            tableLayoutPanel26.ResumeLayout(false);
            tableLayoutPanel26.PerformLayout();
            tableLayoutPanel20.ResumeLayout(false);
            tableLayoutPanel20.PerformLayout();
            tableLayoutPanel19.ResumeLayout(false);
            tableLayoutPanel19.PerformLayout();
            tableLayoutPanel18.ResumeLayout(false);
            tableLayoutPanel18.PerformLayout();
            tableLayoutPanel17.ResumeLayout(false);
            tableLayoutPanel17.PerformLayout();
            tableLayoutPanel13.ResumeLayout(false);
            tableLayoutPanel13.PerformLayout();
            tableLayoutPanel5.ResumeLayout(false);
            tableLayoutPanel5.PerformLayout();
            tableLayoutPanel4.ResumeLayout(false);
            tableLayoutPanel4.PerformLayout();
            tableLayoutPanel3.ResumeLayout(false);
            tableLayoutPanel3.PerformLayout();
            tableSelectVisual1Buttons.ResumeLayout(false);
            tableSelectVisual1Buttons.PerformLayout();
            tableLayoutPanel12.ResumeLayout(false);
            tableLayoutPanel12.PerformLayout();
            tableLayoutPanel25.ResumeLayout(false);
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            splitContainer1.ResumeLayout(false);
            tableLayoutPanel2.ResumeLayout(false);
            flowLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel16.ResumeLayout(false);
            tableLayoutPanel16.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
