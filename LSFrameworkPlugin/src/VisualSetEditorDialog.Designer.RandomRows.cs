/*
 * Lays out the visual and color slot rows, each with <<, >> and X buttons wired to shared click
 * handlers and a read-only text box.
 */
using System;
using AlnoTix;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using WeifenLuo.WinFormsUI.Docking;
using LSFrameworkPluginCSharp;
using BelraLor.Controls;

namespace DortaLor
{
    public partial class VisualSetEditorDialog : DockContentControl, IUpdateable
    {
        private void InitializeComponentPart3()
        {
            this.tableRandom.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 6.666821F));
            this.tableRandom.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 6.666821F));
            this.tableRandom.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 6.666821F));
            this.tableRandom.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 6.666486F));
            this.tableRandom.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 6.666486F));
            this.tableRandom.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 6.666486F));
            this.tableRandom.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 6.666486F));
            this.tableRandom.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 6.666486F));
            this.tableRandom.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 6.666821F));
            this.tableRandom.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 6.666821F));
            this.tableRandom.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 6.666821F));
            this.tableRandom.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 6.666821F));
            this.tableRandom.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 6.666821F));
            this.tableRandom.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 6.666486F));
            this.tableRandom.Size = new System.Drawing.Size(370, 476);
            this.tableRandom.TabIndex = 0;
            // 
            // tableLayoutPanel30
            // 
            this.tableLayoutPanel30.ColumnCount = 4;
            this.tableLayoutPanel30.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel30.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel30.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel30.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel30.Controls.Add(this.m_BtnNextVisual9, 2, 0);
            this.tableLayoutPanel30.Controls.Add(this.m_BtnPrevVisual9, 0, 0);
            this.tableLayoutPanel30.Controls.Add(this.m_SelectedVisual9, 1, 0);
            this.tableLayoutPanel30.Controls.Add(this.m_BtnClearVisual9Random, 3, 0);
            this.tableLayoutPanel30.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel30.Location = new System.Drawing.Point(125, 248);
            this.tableLayoutPanel30.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel30.Name = "tableLayoutPanel30";
            this.tableLayoutPanel30.RowCount = 1;
            this.tableLayoutPanel30.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel30.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel30.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel30.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel30.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel30.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel30.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel30.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel30.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel30.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel30.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel30.Size = new System.Drawing.Size(245, 31);
            this.tableLayoutPanel30.TabIndex = 45;
            // 
            // m_BtnNextVisual9
            // 
            this.m_BtnNextVisual9.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnNextVisual9.Location = new System.Drawing.Point(188, 3);
            this.m_BtnNextVisual9.Name = "m_BtnNextVisual9";
            this.m_BtnNextVisual9.Size = new System.Drawing.Size(34, 25);
            this.m_BtnNextVisual9.TabIndex = 2;
            this.m_BtnNextVisual9.Text = ">>";
            this.m_BtnNextVisual9.UseVisualStyleBackColor = true;
            this.m_BtnNextVisual9.Click += new System.EventHandler(this.NextIndex_Click);
            // 
            // m_BtnPrevVisual9
            // 
            this.m_BtnPrevVisual9.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnPrevVisual9.Location = new System.Drawing.Point(3, 3);
            this.m_BtnPrevVisual9.Name = "m_BtnPrevVisual9";
            this.m_BtnPrevVisual9.Size = new System.Drawing.Size(34, 25);
            this.m_BtnPrevVisual9.TabIndex = 0;
            this.m_BtnPrevVisual9.Text = "<<";
            this.m_BtnPrevVisual9.UseVisualStyleBackColor = true;
            this.m_BtnPrevVisual9.Click += new System.EventHandler(this.PrevIndex_Click);
            // 
            // m_SelectedVisual9
            // 
            this.m_SelectedVisual9.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_SelectedVisual9.Location = new System.Drawing.Point(43, 3);
            this.m_SelectedVisual9.Name = "m_SelectedVisual9";
            this.m_SelectedVisual9.ReadOnly = true;
            this.m_SelectedVisual9.Size = new System.Drawing.Size(139, 20);
            this.m_SelectedVisual9.TabIndex = 3;
            // 
            // m_BtnClearVisual9Random
            // 
            this.m_BtnClearVisual9Random.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnClearVisual9Random.Location = new System.Drawing.Point(228, 3);
            this.m_BtnClearVisual9Random.Name = "m_BtnClearVisual9Random";
            this.m_BtnClearVisual9Random.Size = new System.Drawing.Size(14, 25);
            this.m_BtnClearVisual9Random.TabIndex = 4;
            this.m_BtnClearVisual9Random.Text = "X";
            this.m_BtnClearVisual9Random.UseVisualStyleBackColor = true;
            this.m_BtnClearVisual9Random.Click += new System.EventHandler(this.ClearRandom_Click);
            // 
            // tableLayoutPanel29
            // 
            this.tableLayoutPanel29.ColumnCount = 4;
            this.tableLayoutPanel29.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel29.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel29.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel29.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel29.Controls.Add(this.m_BtnNextVisual8, 2, 0);
            this.tableLayoutPanel29.Controls.Add(this.m_BtnPrevVisual8, 0, 0);
            this.tableLayoutPanel29.Controls.Add(this.m_SelectedVisual8, 1, 0);
            this.tableLayoutPanel29.Controls.Add(this.m_BtnClearVisual8Random, 3, 0);
            this.tableLayoutPanel29.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel29.Location = new System.Drawing.Point(125, 217);
            this.tableLayoutPanel29.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel29.Name = "tableLayoutPanel29";
            this.tableLayoutPanel29.RowCount = 1;
            this.tableLayoutPanel29.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel29.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel29.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel29.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel29.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel29.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel29.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel29.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel29.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel29.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel29.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel29.Size = new System.Drawing.Size(245, 31);
            this.tableLayoutPanel29.TabIndex = 44;
            // 
            // m_BtnNextVisual8
            // 
            this.m_BtnNextVisual8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnNextVisual8.Location = new System.Drawing.Point(188, 3);
            this.m_BtnNextVisual8.Name = "m_BtnNextVisual8";
            this.m_BtnNextVisual8.Size = new System.Drawing.Size(34, 25);
            this.m_BtnNextVisual8.TabIndex = 2;
            this.m_BtnNextVisual8.Text = ">>";
            this.m_BtnNextVisual8.UseVisualStyleBackColor = true;
            this.m_BtnNextVisual8.Click += new System.EventHandler(this.NextIndex_Click);
            // 
            // m_BtnPrevVisual8
            // 
            this.m_BtnPrevVisual8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnPrevVisual8.Location = new System.Drawing.Point(3, 3);
            this.m_BtnPrevVisual8.Name = "m_BtnPrevVisual8";
            this.m_BtnPrevVisual8.Size = new System.Drawing.Size(34, 25);
            this.m_BtnPrevVisual8.TabIndex = 0;
            this.m_BtnPrevVisual8.Text = "<<";
            this.m_BtnPrevVisual8.UseVisualStyleBackColor = true;
            this.m_BtnPrevVisual8.Click += new System.EventHandler(this.PrevIndex_Click);
            // 
            // m_SelectedVisual8
            // 
            this.m_SelectedVisual8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_SelectedVisual8.Location = new System.Drawing.Point(43, 3);
            this.m_SelectedVisual8.Name = "m_SelectedVisual8";
            this.m_SelectedVisual8.ReadOnly = true;
            this.m_SelectedVisual8.Size = new System.Drawing.Size(139, 20);
            this.m_SelectedVisual8.TabIndex = 3;
            // 
            // m_BtnClearVisual8Random
            // 
            this.m_BtnClearVisual8Random.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnClearVisual8Random.Location = new System.Drawing.Point(228, 3);
            this.m_BtnClearVisual8Random.Name = "m_BtnClearVisual8Random";
            this.m_BtnClearVisual8Random.Size = new System.Drawing.Size(14, 25);
            this.m_BtnClearVisual8Random.TabIndex = 4;
            this.m_BtnClearVisual8Random.Text = "X";
            this.m_BtnClearVisual8Random.UseVisualStyleBackColor = true;
            this.m_BtnClearVisual8Random.Click += new System.EventHandler(this.ClearRandom_Click);
            // 
            // tableLayoutPanel28
            // 
            this.tableLayoutPanel28.ColumnCount = 4;
            this.tableLayoutPanel28.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel28.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel28.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel28.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel28.Controls.Add(this.m_BtnNextVisual7, 2, 0);
            this.tableLayoutPanel28.Controls.Add(this.m_BtnPrevVisual7, 0, 0);
            this.tableLayoutPanel28.Controls.Add(this.m_SelectedVisual7, 1, 0);
            this.tableLayoutPanel28.Controls.Add(this.m_BtnClearVisual7Random, 3, 0);
            this.tableLayoutPanel28.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel28.Location = new System.Drawing.Point(125, 186);
            this.tableLayoutPanel28.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel28.Name = "tableLayoutPanel28";
            this.tableLayoutPanel28.RowCount = 1;
            this.tableLayoutPanel28.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel28.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel28.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel28.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel28.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel28.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel28.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel28.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel28.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel28.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel28.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel28.Size = new System.Drawing.Size(245, 31);
            this.tableLayoutPanel28.TabIndex = 43;
            // 
            // m_BtnNextVisual7
            // 
            this.m_BtnNextVisual7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnNextVisual7.Location = new System.Drawing.Point(188, 3);
            this.m_BtnNextVisual7.Name = "m_BtnNextVisual7";
            this.m_BtnNextVisual7.Size = new System.Drawing.Size(34, 25);
            this.m_BtnNextVisual7.TabIndex = 2;
            this.m_BtnNextVisual7.Text = ">>";
            this.m_BtnNextVisual7.UseVisualStyleBackColor = true;
            this.m_BtnNextVisual7.Click += new System.EventHandler(this.NextIndex_Click);
            // 
            // m_BtnPrevVisual7
            // 
            this.m_BtnPrevVisual7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnPrevVisual7.Location = new System.Drawing.Point(3, 3);
            this.m_BtnPrevVisual7.Name = "m_BtnPrevVisual7";
            this.m_BtnPrevVisual7.Size = new System.Drawing.Size(34, 25);
            this.m_BtnPrevVisual7.TabIndex = 0;
            this.m_BtnPrevVisual7.Text = "<<";
            this.m_BtnPrevVisual7.UseVisualStyleBackColor = true;
            this.m_BtnPrevVisual7.Click += new System.EventHandler(this.PrevIndex_Click);
            // 
            // m_SelectedVisual7
            // 
            this.m_SelectedVisual7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_SelectedVisual7.Location = new System.Drawing.Point(43, 3);
            this.m_SelectedVisual7.Name = "m_SelectedVisual7";
            this.m_SelectedVisual7.ReadOnly = true;
            this.m_SelectedVisual7.Size = new System.Drawing.Size(139, 20);
            this.m_SelectedVisual7.TabIndex = 3;
            // 
            // m_BtnClearVisual7Random
            // 
            this.m_BtnClearVisual7Random.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnClearVisual7Random.Location = new System.Drawing.Point(228, 3);
            this.m_BtnClearVisual7Random.Name = "m_BtnClearVisual7Random";
            this.m_BtnClearVisual7Random.Size = new System.Drawing.Size(14, 25);
            this.m_BtnClearVisual7Random.TabIndex = 4;
            this.m_BtnClearVisual7Random.Text = "X";
            this.m_BtnClearVisual7Random.UseVisualStyleBackColor = true;
            this.m_BtnClearVisual7Random.Click += new System.EventHandler(this.ClearRandom_Click);
            // 
            // tableLayoutPanel27
            // 
            this.tableLayoutPanel27.ColumnCount = 4;
            this.tableLayoutPanel27.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel27.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel27.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel27.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel27.Controls.Add(this.m_BtnNextVisual6, 2, 0);
            this.tableLayoutPanel27.Controls.Add(this.m_BtnPrevVisual6, 0, 0);
            this.tableLayoutPanel27.Controls.Add(this.m_SelectedVisual6, 1, 0);
            this.tableLayoutPanel27.Controls.Add(this.m_BtnClearVisual6Random, 3, 0);
            this.tableLayoutPanel27.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel27.Location = new System.Drawing.Point(125, 155);
            this.tableLayoutPanel27.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel27.Name = "tableLayoutPanel27";
            this.tableLayoutPanel27.RowCount = 1;
            this.tableLayoutPanel27.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel27.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel27.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel27.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel27.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel27.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel27.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel27.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel27.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel27.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel27.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel27.Size = new System.Drawing.Size(245, 31);
            this.tableLayoutPanel27.TabIndex = 42;
            // 
            // m_BtnNextVisual6
            // 
            this.m_BtnNextVisual6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnNextVisual6.Location = new System.Drawing.Point(188, 3);
            this.m_BtnNextVisual6.Name = "m_BtnNextVisual6";
            this.m_BtnNextVisual6.Size = new System.Drawing.Size(34, 25);
            this.m_BtnNextVisual6.TabIndex = 2;
            this.m_BtnNextVisual6.Text = ">>";
            this.m_BtnNextVisual6.UseVisualStyleBackColor = true;
            this.m_BtnNextVisual6.Click += new System.EventHandler(this.NextIndex_Click);
            // 
            // m_BtnPrevVisual6
            // 
            this.m_BtnPrevVisual6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnPrevVisual6.Location = new System.Drawing.Point(3, 3);
            this.m_BtnPrevVisual6.Name = "m_BtnPrevVisual6";
            this.m_BtnPrevVisual6.Size = new System.Drawing.Size(34, 25);
            this.m_BtnPrevVisual6.TabIndex = 0;
            this.m_BtnPrevVisual6.Text = "<<";
            this.m_BtnPrevVisual6.UseVisualStyleBackColor = true;
            this.m_BtnPrevVisual6.Click += new System.EventHandler(this.PrevIndex_Click);
            // 
            // m_SelectedVisual6
            // 
            this.m_SelectedVisual6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_SelectedVisual6.Location = new System.Drawing.Point(43, 3);
            this.m_SelectedVisual6.Name = "m_SelectedVisual6";
            this.m_SelectedVisual6.ReadOnly = true;
            this.m_SelectedVisual6.Size = new System.Drawing.Size(139, 20);
            this.m_SelectedVisual6.TabIndex = 3;
            // 
            // m_BtnClearVisual6Random
            // 
            this.m_BtnClearVisual6Random.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnClearVisual6Random.Location = new System.Drawing.Point(228, 3);
            this.m_BtnClearVisual6Random.Name = "m_BtnClearVisual6Random";
            this.m_BtnClearVisual6Random.Size = new System.Drawing.Size(14, 25);
            this.m_BtnClearVisual6Random.TabIndex = 4;
            this.m_BtnClearVisual6Random.Text = "X";
            this.m_BtnClearVisual6Random.UseVisualStyleBackColor = true;
            this.m_BtnClearVisual6Random.Click += new System.EventHandler(this.ClearRandom_Click);
            // 
            // tableLayoutPanel26
            // 
            this.tableLayoutPanel26.ColumnCount = 4;
            this.tableLayoutPanel26.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel26.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel26.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel26.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel26.Controls.Add(this.m_BtnNextVisual5, 2, 0);
            this.tableLayoutPanel26.Controls.Add(this.m_BtnPrevVisual5, 0, 0);
            this.tableLayoutPanel26.Controls.Add(this.m_SelectedVisual5, 1, 0);
            this.tableLayoutPanel26.Controls.Add(this.m_BtnClearVisual5Random, 3, 0);
            this.tableLayoutPanel26.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel26.Location = new System.Drawing.Point(125, 124);
            this.tableLayoutPanel26.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel26.Name = "tableLayoutPanel26";
            this.tableLayoutPanel26.RowCount = 1;
            this.tableLayoutPanel26.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel26.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel26.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel26.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel26.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel26.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel26.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel26.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel26.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel26.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel26.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel26.Size = new System.Drawing.Size(245, 31);
            this.tableLayoutPanel26.TabIndex = 41;
            // 
            // m_BtnNextVisual5
            // 
            this.m_BtnNextVisual5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnNextVisual5.Location = new System.Drawing.Point(188, 3);
            this.m_BtnNextVisual5.Name = "m_BtnNextVisual5";
            this.m_BtnNextVisual5.Size = new System.Drawing.Size(34, 25);
            this.m_BtnNextVisual5.TabIndex = 2;
            this.m_BtnNextVisual5.Text = ">>";
            this.m_BtnNextVisual5.UseVisualStyleBackColor = true;
            this.m_BtnNextVisual5.Click += new System.EventHandler(this.NextIndex_Click);
            // 
            // m_BtnPrevVisual5
            // 
            this.m_BtnPrevVisual5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnPrevVisual5.Location = new System.Drawing.Point(3, 3);
            this.m_BtnPrevVisual5.Name = "m_BtnPrevVisual5";
            this.m_BtnPrevVisual5.Size = new System.Drawing.Size(34, 25);
            this.m_BtnPrevVisual5.TabIndex = 0;
            this.m_BtnPrevVisual5.Text = "<<";
            this.m_BtnPrevVisual5.UseVisualStyleBackColor = true;
            this.m_BtnPrevVisual5.Click += new System.EventHandler(this.PrevIndex_Click);
            // 
            // m_SelectedVisual5
            // 
            this.m_SelectedVisual5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_SelectedVisual5.Location = new System.Drawing.Point(43, 3);
            this.m_SelectedVisual5.Name = "m_SelectedVisual5";
            this.m_SelectedVisual5.ReadOnly = true;
            this.m_SelectedVisual5.Size = new System.Drawing.Size(139, 20);
            this.m_SelectedVisual5.TabIndex = 3;
            // 
            // m_BtnClearVisual5Random
            // 
            this.m_BtnClearVisual5Random.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnClearVisual5Random.Location = new System.Drawing.Point(228, 3);
            this.m_BtnClearVisual5Random.Name = "m_BtnClearVisual5Random";
            this.m_BtnClearVisual5Random.Size = new System.Drawing.Size(14, 25);
            this.m_BtnClearVisual5Random.TabIndex = 4;
            this.m_BtnClearVisual5Random.Text = "X";
            this.m_BtnClearVisual5Random.UseVisualStyleBackColor = true;
            this.m_BtnClearVisual5Random.Click += new System.EventHandler(this.ClearRandom_Click);
            // 
            // m_BtnRandomVisual9
            // 
            this.m_BtnRandomVisual9.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnRandomVisual9.Location = new System.Drawing.Point(3, 251);
            this.m_BtnRandomVisual9.Name = "m_BtnRandomVisual9";
            this.m_BtnRandomVisual9.Size = new System.Drawing.Size(119, 25);
            this.m_BtnRandomVisual9.TabIndex = 37;
            this.m_BtnRandomVisual9.Text = "Random Visual 9";
            this.m_BtnRandomVisual9.UseVisualStyleBackColor = true;
            this.m_BtnRandomVisual9.Click += new System.EventHandler(this.RandomIndex_Click);
            // 
            // m_BtnRandomVisual8
            // 
            this.m_BtnRandomVisual8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnRandomVisual8.Location = new System.Drawing.Point(3, 220);
            this.m_BtnRandomVisual8.Name = "m_BtnRandomVisual8";
            this.m_BtnRandomVisual8.Size = new System.Drawing.Size(119, 25);
            this.m_BtnRandomVisual8.TabIndex = 36;
            this.m_BtnRandomVisual8.Text = "Random Visual 8";
            this.m_BtnRandomVisual8.UseVisualStyleBackColor = true;
            this.m_BtnRandomVisual8.Click += new System.EventHandler(this.RandomIndex_Click);
            // 
            // m_BtnRandomVisual7
            // 
            this.m_BtnRandomVisual7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnRandomVisual7.Location = new System.Drawing.Point(3, 189);
            this.m_BtnRandomVisual7.Name = "m_BtnRandomVisual7";
            this.m_BtnRandomVisual7.Size = new System.Drawing.Size(119, 25);
            this.m_BtnRandomVisual7.TabIndex = 35;
            this.m_BtnRandomVisual7.Text = "Random Visual 7";
            this.m_BtnRandomVisual7.UseVisualStyleBackColor = true;
            this.m_BtnRandomVisual7.Click += new System.EventHandler(this.RandomIndex_Click);
            // 
            // m_BtnRandomVisual6
            // 
            this.m_BtnRandomVisual6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnRandomVisual6.Location = new System.Drawing.Point(3, 158);
            this.m_BtnRandomVisual6.Name = "m_BtnRandomVisual6";
            this.m_BtnRandomVisual6.Size = new System.Drawing.Size(119, 25);
            this.m_BtnRandomVisual6.TabIndex = 34;
            this.m_BtnRandomVisual6.Text = "Random Visual 6";
            this.m_BtnRandomVisual6.UseVisualStyleBackColor = true;
            this.m_BtnRandomVisual6.Click += new System.EventHandler(this.RandomIndex_Click);
            // 
            // m_BtnRandomVisual5
            // 
            this.m_BtnRandomVisual5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnRandomVisual5.Location = new System.Drawing.Point(3, 127);
            this.m_BtnRandomVisual5.Name = "m_BtnRandomVisual5";
            this.m_BtnRandomVisual5.Size = new System.Drawing.Size(119, 25);
            this.m_BtnRandomVisual5.TabIndex = 25;
            this.m_BtnRandomVisual5.Text = "Random Visual 5";
            this.m_BtnRandomVisual5.UseVisualStyleBackColor = true;
            this.m_BtnRandomVisual5.Click += new System.EventHandler(this.RandomIndex_Click);
            // 
            // tableLayoutPanel20
            // 
            this.tableLayoutPanel20.ColumnCount = 4;
            this.tableLayoutPanel20.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel20.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel20.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel20.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel20.Controls.Add(this.m_SelectedColor5, 1, 0);
            this.tableLayoutPanel20.Controls.Add(this.m_BtnNextColor5, 2, 0);
            this.tableLayoutPanel20.Controls.Add(this.m_BtnPrevColor5, 0, 0);
            this.tableLayoutPanel20.Controls.Add(this.m_BtnClearColor5Random, 3, 0);
            this.tableLayoutPanel20.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel20.Location = new System.Drawing.Point(125, 403);
            this.tableLayoutPanel20.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel20.Name = "tableLayoutPanel20";
            this.tableLayoutPanel20.RowCount = 1;
            this.tableLayoutPanel20.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel20.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel20.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel20.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel20.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel20.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel20.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel20.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel20.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel20.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel20.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel20.Size = new System.Drawing.Size(245, 31);
            this.tableLayoutPanel20.TabIndex = 22;
            // 
            // m_SelectedColor5
            // 
            this.m_SelectedColor5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_SelectedColor5.Location = new System.Drawing.Point(43, 3);
            this.m_SelectedColor5.Name = "m_SelectedColor5";
            this.m_SelectedColor5.ReadOnly = true;
            this.m_SelectedColor5.Size = new System.Drawing.Size(139, 20);
            this.m_SelectedColor5.TabIndex = 5;
            // 
            // m_BtnNextColor5
            // 
            this.m_BtnNextColor5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnNextColor5.Location = new System.Drawing.Point(188, 3);
            this.m_BtnNextColor5.Name = "m_BtnNextColor5";
            this.m_BtnNextColor5.Size = new System.Drawing.Size(34, 25);
            this.m_BtnNextColor5.TabIndex = 2;
            this.m_BtnNextColor5.Text = ">>";
            this.m_BtnNextColor5.UseVisualStyleBackColor = true;
            this.m_BtnNextColor5.Click += new System.EventHandler(this.NextIndexColor_Click);
            // 
            // m_BtnPrevColor5
            // 
            this.m_BtnPrevColor5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnPrevColor5.Location = new System.Drawing.Point(3, 3);
            this.m_BtnPrevColor5.Name = "m_BtnPrevColor5";
            this.m_BtnPrevColor5.Size = new System.Drawing.Size(34, 25);
            this.m_BtnPrevColor5.TabIndex = 0;
            this.m_BtnPrevColor5.Text = "<<";
            this.m_BtnPrevColor5.UseVisualStyleBackColor = true;
            this.m_BtnPrevColor5.Click += new System.EventHandler(this.PrevIndexColor_Click);
            // 
            // m_BtnClearColor5Random
            // 
            this.m_BtnClearColor5Random.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnClearColor5Random.Location = new System.Drawing.Point(228, 3);
            this.m_BtnClearColor5Random.Name = "m_BtnClearColor5Random";
            this.m_BtnClearColor5Random.Size = new System.Drawing.Size(14, 25);
            this.m_BtnClearColor5Random.TabIndex = 4;
            this.m_BtnClearColor5Random.Text = "X";
            this.m_BtnClearColor5Random.UseVisualStyleBackColor = true;
            this.m_BtnClearColor5Random.Click += new System.EventHandler(this.ClearRandomColor_Click);
            // 
            // tableLayoutPanel19
            // 
            this.tableLayoutPanel19.ColumnCount = 4;
            this.tableLayoutPanel19.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel19.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel19.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel19.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel19.Controls.Add(this.m_SelectedColor4, 1, 0);
            this.tableLayoutPanel19.Controls.Add(this.m_BtnNextColor4, 2, 0);
            this.tableLayoutPanel19.Controls.Add(this.m_BtnPrevColor4, 0, 0);
            this.tableLayoutPanel19.Controls.Add(this.m_BtnClearColor4Random, 3, 0);
            this.tableLayoutPanel19.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel19.Location = new System.Drawing.Point(125, 372);
            this.tableLayoutPanel19.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel19.Name = "tableLayoutPanel19";
            this.tableLayoutPanel19.RowCount = 1;
            this.tableLayoutPanel19.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel19.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel19.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel19.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel19.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel19.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel19.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel19.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel19.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel19.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel19.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel19.Size = new System.Drawing.Size(245, 31);
            this.tableLayoutPanel19.TabIndex = 21;
            // 
            // m_SelectedColor4
            // 
            this.m_SelectedColor4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_SelectedColor4.Location = new System.Drawing.Point(43, 3);
            this.m_SelectedColor4.Name = "m_SelectedColor4";
            this.m_SelectedColor4.ReadOnly = true;
            this.m_SelectedColor4.Size = new System.Drawing.Size(139, 20);
            this.m_SelectedColor4.TabIndex = 5;
            // 
            // m_BtnNextColor4
            // 
            this.m_BtnNextColor4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnNextColor4.Location = new System.Drawing.Point(188, 3);
            this.m_BtnNextColor4.Name = "m_BtnNextColor4";
            this.m_BtnNextColor4.Size = new System.Drawing.Size(34, 25);
            this.m_BtnNextColor4.TabIndex = 2;
            this.m_BtnNextColor4.Text = ">>";
            this.m_BtnNextColor4.UseVisualStyleBackColor = true;
            this.m_BtnNextColor4.Click += new System.EventHandler(this.NextIndexColor_Click);
            // 
            // m_BtnPrevColor4
            // 
            this.m_BtnPrevColor4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnPrevColor4.Location = new System.Drawing.Point(3, 3);
            this.m_BtnPrevColor4.Name = "m_BtnPrevColor4";
            this.m_BtnPrevColor4.Size = new System.Drawing.Size(34, 25);
            this.m_BtnPrevColor4.TabIndex = 0;
            this.m_BtnPrevColor4.Text = "<<";
            this.m_BtnPrevColor4.UseVisualStyleBackColor = true;
            this.m_BtnPrevColor4.Click += new System.EventHandler(this.PrevIndexColor_Click);
            // 
            // m_BtnClearColor4Random
            // 
            this.m_BtnClearColor4Random.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnClearColor4Random.Location = new System.Drawing.Point(228, 3);
            this.m_BtnClearColor4Random.Name = "m_BtnClearColor4Random";
            this.m_BtnClearColor4Random.Size = new System.Drawing.Size(14, 25);
            this.m_BtnClearColor4Random.TabIndex = 4;
            this.m_BtnClearColor4Random.Text = "X";
            this.m_BtnClearColor4Random.UseVisualStyleBackColor = true;
            this.m_BtnClearColor4Random.Click += new System.EventHandler(this.ClearRandomColor_Click);
            // 
            // tableLayoutPanel18
            // 
            this.tableLayoutPanel18.ColumnCount = 4;
            this.tableLayoutPanel18.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel18.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel18.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel18.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel18.Controls.Add(this.m_SelectedColor3, 1, 0);
            this.tableLayoutPanel18.Controls.Add(this.m_BtnNextColor3, 2, 0);
            this.tableLayoutPanel18.Controls.Add(this.m_BtnPrevColor3, 0, 0);
            this.tableLayoutPanel18.Controls.Add(this.m_BtnClearColor3Random, 3, 0);
            this.tableLayoutPanel18.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel18.Location = new System.Drawing.Point(125, 341);
            this.tableLayoutPanel18.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel18.Name = "tableLayoutPanel18";
            this.tableLayoutPanel18.RowCount = 1;
            this.tableLayoutPanel18.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel18.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel18.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel18.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel18.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel18.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel18.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel18.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel18.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel18.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel18.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel18.Size = new System.Drawing.Size(245, 31);
            this.tableLayoutPanel18.TabIndex = 20;
            // 
            // m_SelectedColor3
            // 
            this.m_SelectedColor3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_SelectedColor3.Location = new System.Drawing.Point(43, 3);
            this.m_SelectedColor3.Name = "m_SelectedColor3";
            this.m_SelectedColor3.ReadOnly = true;
            this.m_SelectedColor3.Size = new System.Drawing.Size(139, 20);
            this.m_SelectedColor3.TabIndex = 5;
            // 
            // m_BtnNextColor3
            // 
            this.m_BtnNextColor3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnNextColor3.Location = new System.Drawing.Point(188, 3);
            this.m_BtnNextColor3.Name = "m_BtnNextColor3";
            this.m_BtnNextColor3.Size = new System.Drawing.Size(34, 25);
            this.m_BtnNextColor3.TabIndex = 2;
            this.m_BtnNextColor3.Text = ">>";
            this.m_BtnNextColor3.UseVisualStyleBackColor = true;
            this.m_BtnNextColor3.Click += new System.EventHandler(this.NextIndexColor_Click);
            // 
            // m_BtnPrevColor3
            // 
            this.m_BtnPrevColor3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnPrevColor3.Location = new System.Drawing.Point(3, 3);
            this.m_BtnPrevColor3.Name = "m_BtnPrevColor3";
            this.m_BtnPrevColor3.Size = new System.Drawing.Size(34, 25);
            this.m_BtnPrevColor3.TabIndex = 0;
            this.m_BtnPrevColor3.Text = "<<";
            this.m_BtnPrevColor3.UseVisualStyleBackColor = true;
            this.m_BtnPrevColor3.Click += new System.EventHandler(this.PrevIndexColor_Click);
            // 
            // m_BtnClearColor3Random
            // 
            this.m_BtnClearColor3Random.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnClearColor3Random.Location = new System.Drawing.Point(228, 3);
            this.m_BtnClearColor3Random.Name = "m_BtnClearColor3Random";
            this.m_BtnClearColor3Random.Size = new System.Drawing.Size(14, 25);
            this.m_BtnClearColor3Random.TabIndex = 4;
            this.m_BtnClearColor3Random.Text = "X";
            this.m_BtnClearColor3Random.UseVisualStyleBackColor = true;
            this.m_BtnClearColor3Random.Click += new System.EventHandler(this.ClearRandomColor_Click);
            // 
            // tableLayoutPanel17
            // 
            this.tableLayoutPanel17.ColumnCount = 4;
            this.tableLayoutPanel17.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel17.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel17.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel17.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel17.Controls.Add(this.m_SelectedColor2, 1, 0);
            this.tableLayoutPanel17.Controls.Add(this.m_BtnNextColor2, 2, 0);
            this.tableLayoutPanel17.Controls.Add(this.m_BtnPrevColor2, 0, 0);
            this.tableLayoutPanel17.Controls.Add(this.m_BtnClearColor2Random, 3, 0);
            this.tableLayoutPanel17.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel17.Location = new System.Drawing.Point(125, 310);
            this.tableLayoutPanel17.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel17.Name = "tableLayoutPanel17";
            this.tableLayoutPanel17.RowCount = 1;
            this.tableLayoutPanel17.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel17.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel17.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel17.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel17.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel17.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel17.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel17.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel17.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel17.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel17.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel17.Size = new System.Drawing.Size(245, 31);
            this.tableLayoutPanel17.TabIndex = 19;
            // 
            // m_SelectedColor2
            // 
            this.m_SelectedColor2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_SelectedColor2.Location = new System.Drawing.Point(43, 3);
            this.m_SelectedColor2.Name = "m_SelectedColor2";
            this.m_SelectedColor2.ReadOnly = true;
            this.m_SelectedColor2.Size = new System.Drawing.Size(139, 20);
            this.m_SelectedColor2.TabIndex = 5;
            // 
            // m_BtnNextColor2
            // 
            this.m_BtnNextColor2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnNextColor2.Location = new System.Drawing.Point(188, 3);
            this.m_BtnNextColor2.Name = "m_BtnNextColor2";
            this.m_BtnNextColor2.Size = new System.Drawing.Size(34, 25);
            this.m_BtnNextColor2.TabIndex = 2;
            this.m_BtnNextColor2.Text = ">>";
            this.m_BtnNextColor2.UseVisualStyleBackColor = true;
            this.m_BtnNextColor2.Click += new System.EventHandler(this.NextIndexColor_Click);
            // 
            // m_BtnPrevColor2
            // 
            this.m_BtnPrevColor2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnPrevColor2.Location = new System.Drawing.Point(3, 3);
            this.m_BtnPrevColor2.Name = "m_BtnPrevColor2";
            this.m_BtnPrevColor2.Size = new System.Drawing.Size(34, 25);
            this.m_BtnPrevColor2.TabIndex = 0;
            this.m_BtnPrevColor2.Text = "<<";
            this.m_BtnPrevColor2.UseVisualStyleBackColor = true;
            this.m_BtnPrevColor2.Click += new System.EventHandler(this.PrevIndexColor_Click);
            // 
            // m_BtnClearColor2Random
            // 
            this.m_BtnClearColor2Random.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnClearColor2Random.Location = new System.Drawing.Point(228, 3);
            this.m_BtnClearColor2Random.Name = "m_BtnClearColor2Random";
            this.m_BtnClearColor2Random.Size = new System.Drawing.Size(14, 25);
            this.m_BtnClearColor2Random.TabIndex = 4;
            this.m_BtnClearColor2Random.Text = "X";
            this.m_BtnClearColor2Random.UseVisualStyleBackColor = true;
            this.m_BtnClearColor2Random.Click += new System.EventHandler(this.ClearRandomColor_Click);
            // 
            // m_BtnRandomColor5
            // 
            this.m_BtnRandomColor5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnRandomColor5.Location = new System.Drawing.Point(3, 406);
            this.m_BtnRandomColor5.Name = "m_BtnRandomColor5";
            this.m_BtnRandomColor5.Size = new System.Drawing.Size(119, 25);
            this.m_BtnRandomColor5.TabIndex = 18;
            this.m_BtnRandomColor5.Text = "Random Color 5";
            this.m_BtnRandomColor5.UseVisualStyleBackColor = true;
            this.m_BtnRandomColor5.Click += new System.EventHandler(this.RandomIndexColor_Click);
            // 
            // m_BtnRandomColor4
            // 
            this.m_BtnRandomColor4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnRandomColor4.Location = new System.Drawing.Point(3, 375);
            this.m_BtnRandomColor4.Name = "m_BtnRandomColor4";
            this.m_BtnRandomColor4.Size = new System.Drawing.Size(119, 25);
            this.m_BtnRandomColor4.TabIndex = 17;
            this.m_BtnRandomColor4.Text = "Random Color 4";
            this.m_BtnRandomColor4.UseVisualStyleBackColor = true;
            this.m_BtnRandomColor4.Click += new System.EventHandler(this.RandomIndexColor_Click);
            // 
            // m_BtnRandomColor3
            // 
            this.m_BtnRandomColor3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnRandomColor3.Location = new System.Drawing.Point(3, 344);
            this.m_BtnRandomColor3.Name = "m_BtnRandomColor3";
            this.m_BtnRandomColor3.Size = new System.Drawing.Size(119, 25);
            this.m_BtnRandomColor3.TabIndex = 16;
            this.m_BtnRandomColor3.Text = "Random Color 3";
            this.m_BtnRandomColor3.UseVisualStyleBackColor = true;
            this.m_BtnRandomColor3.Click += new System.EventHandler(this.RandomIndexColor_Click);
            // 
            // m_BtnRandomColor2
            // 
            this.m_BtnRandomColor2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnRandomColor2.Location = new System.Drawing.Point(3, 313);
            this.m_BtnRandomColor2.Name = "m_BtnRandomColor2";
            this.m_BtnRandomColor2.Size = new System.Drawing.Size(119, 25);
            this.m_BtnRandomColor2.TabIndex = 15;
            this.m_BtnRandomColor2.Text = "Random Color 2";
            this.m_BtnRandomColor2.UseVisualStyleBackColor = true;
            this.m_BtnRandomColor2.Click += new System.EventHandler(this.RandomIndexColor_Click);
            // 
            // tableLayoutPanel13
            // 
            this.tableLayoutPanel13.ColumnCount = 4;
            this.tableLayoutPanel13.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel13.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel13.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel13.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel13.Controls.Add(this.m_SelectedColor1, 1, 0);
            this.tableLayoutPanel13.Controls.Add(this.m_BtnNextColor1, 2, 0);
            this.tableLayoutPanel13.Controls.Add(this.m_BtnPrevColor1, 0, 0);
            this.tableLayoutPanel13.Controls.Add(this.m_BtnClearColor1Random, 3, 0);
            this.tableLayoutPanel13.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel13.Location = new System.Drawing.Point(125, 279);
            this.tableLayoutPanel13.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel13.Name = "tableLayoutPanel13";
            this.tableLayoutPanel13.RowCount = 1;
            this.tableLayoutPanel13.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel13.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel13.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel13.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel13.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel13.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel13.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel13.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel13.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel13.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel13.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel13.Size = new System.Drawing.Size(245, 31);
            this.tableLayoutPanel13.TabIndex = 14;
            // 
            // m_SelectedColor1
            // 
            this.m_SelectedColor1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_SelectedColor1.Location = new System.Drawing.Point(43, 3);
            this.m_SelectedColor1.Name = "m_SelectedColor1";
            this.m_SelectedColor1.ReadOnly = true;
            this.m_SelectedColor1.Size = new System.Drawing.Size(139, 20);
            this.m_SelectedColor1.TabIndex = 5;
            // 
            // m_BtnNextColor1
            // 
            this.m_BtnNextColor1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnNextColor1.Location = new System.Drawing.Point(188, 3);
            this.m_BtnNextColor1.Name = "m_BtnNextColor1";
            this.m_BtnNextColor1.Size = new System.Drawing.Size(34, 25);
            this.m_BtnNextColor1.TabIndex = 2;
            this.m_BtnNextColor1.Text = ">>";
            this.m_BtnNextColor1.UseVisualStyleBackColor = true;
            this.m_BtnNextColor1.Click += new System.EventHandler(this.NextIndexColor_Click);
            // 
            // m_BtnPrevColor1
            // 
            this.m_BtnPrevColor1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnPrevColor1.Location = new System.Drawing.Point(3, 3);
            this.m_BtnPrevColor1.Name = "m_BtnPrevColor1";
            this.m_BtnPrevColor1.Size = new System.Drawing.Size(34, 25);
            this.m_BtnPrevColor1.TabIndex = 0;
            this.m_BtnPrevColor1.Text = "<<";
            this.m_BtnPrevColor1.UseVisualStyleBackColor = true;
            this.m_BtnPrevColor1.Click += new System.EventHandler(this.PrevIndexColor_Click);
        }
    }
}
