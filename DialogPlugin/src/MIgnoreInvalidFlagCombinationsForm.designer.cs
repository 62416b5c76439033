using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AlreRio
{
	public partial class MIgnoreInvalidFlagCombinationsForm : Form
	{
		private System.Windows.Forms.Label label1;

		private System.Windows.Forms.DataGridView m_InvalidFlagCombinations;

		private System.Windows.Forms.Button m_OK;

		private System.Windows.Forms.Button m_Cancel;

		private System.Windows.Forms.Button button1;

		private System.Windows.Forms.DataGridViewCheckBoxColumn Ignore;

		private System.Windows.Forms.DataGridViewTextBoxColumn NodeUUID;

		private System.Windows.Forms.Label m_Message;

		private System.ComponentModel.Container components = null;

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.m_InvalidFlagCombinations = new System.Windows.Forms.DataGridView();
			this.Ignore = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.NodeUUID = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.m_OK = new System.Windows.Forms.Button();
			this.m_Cancel = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.m_Message = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)this.m_InvalidFlagCombinations).BeginInit();
			base.SuspendLayout();
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(13, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(378, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "No valid child node could be found for the following combination of flag values:";
			this.m_InvalidFlagCombinations.AllowUserToAddRows = false;
			this.m_InvalidFlagCombinations.AllowUserToDeleteRows = false;
			this.m_InvalidFlagCombinations.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.m_InvalidFlagCombinations.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.m_InvalidFlagCombinations.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.m_InvalidFlagCombinations.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[2] { this.Ignore, this.NodeUUID });
			this.m_InvalidFlagCombinations.Location = new System.Drawing.Point(16, 29);
			this.m_InvalidFlagCombinations.Name = "m_InvalidFlagCombinations";
			this.m_InvalidFlagCombinations.Size = new System.Drawing.Size(375, 388);
			this.m_InvalidFlagCombinations.TabIndex = 1;
			this.m_InvalidFlagCombinations.CellContentDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(OnInvalidFlagCombinationsCellContentClick);
			this.m_InvalidFlagCombinations.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(OnInvalidFlagCombinationsCellMouseDown);
			this.m_InvalidFlagCombinations.CurrentCellDirtyStateChanged += new System.EventHandler(OnCurrentCellDirtyChanged);
			this.m_InvalidFlagCombinations.SelectionChanged += new System.EventHandler(OnSelectionChanged);
			this.Ignore.FillWeight = 5f;
			this.Ignore.HeaderText = "Ignore";
			this.Ignore.Name = "Ignore";
			this.Ignore.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.NodeUUID.FillWeight = 20f;
			this.NodeUUID.HeaderText = "Node";
			this.NodeUUID.Name = "NodeUUID";
			this.NodeUUID.ReadOnly = true;
			this.m_OK.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.m_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_OK.Location = new System.Drawing.Point(1033, 434);
			this.m_OK.Name = "m_OK";
			this.m_OK.Size = new System.Drawing.Size(75, 23);
			this.m_OK.TabIndex = 2;
			this.m_OK.Text = "Save Dialog";
			this.m_OK.UseVisualStyleBackColor = true;
			this.m_OK.Click += new System.EventHandler(OnSaveDialog);
			this.m_Cancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.m_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_Cancel.Location = new System.Drawing.Point(1114, 434);
			this.m_Cancel.Name = "m_Cancel";
			this.m_Cancel.Size = new System.Drawing.Size(75, 23);
			this.m_Cancel.TabIndex = 3;
			this.m_Cancel.Text = "Cancel";
			this.m_Cancel.UseVisualStyleBackColor = true;
			this.m_Cancel.Click += new System.EventHandler(OnCancelClicked);
			this.button1.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.button1.Location = new System.Drawing.Point(16, 434);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.TabIndex = 4;
			this.button1.Text = "Refresh list";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(OnRefreshList);
			this.m_Message.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.m_Message.AutoSize = true;
			this.m_Message.Location = new System.Drawing.Point(397, 29);
			this.m_Message.Name = "m_Message";
			this.m_Message.Size = new System.Drawing.Size(0, 13);
			this.m_Message.TabIndex = 5;
			base.AcceptButton = this.m_OK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.CancelButton = this.m_Cancel;
			base.ClientSize = new System.Drawing.Size(1201, 469);
			base.Controls.Add(this.m_Message);
			base.Controls.Add(this.button1);
			base.Controls.Add(this.m_Cancel);
			base.Controls.Add(this.m_OK);
			base.Controls.Add(this.m_InvalidFlagCombinations);
			base.Controls.Add(this.label1);
			base.Name = "MIgnoreInvalidFlagCombinationsForm";
			this.Text = "Invalid Flag Combinations";
			((System.ComponentModel.ISupportInitialize)this.m_InvalidFlagCombinations).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					if (components != null)
					{
						components.Dispose();
					}
				}
				finally
				{
					base.Dispose(disposing);
				}
			}
			else
			{
				base.Dispose(disposing);
			}
		}
	}
}
