namespace DortaLor
{
	partial class WelcomeScreen
	{
		private System.ComponentModel.Container components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.btn_EmptyLevel = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.btn_Cancel = new System.Windows.Forms.Button();
			this.btn_Ok = new System.Windows.Forms.Button();
			this.list_ExistingModules = new System.Windows.Forms.ListBox();
			this.radio_Open = new System.Windows.Forms.RadioButton();
			this.radio_New = new System.Windows.Forms.RadioButton();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// btn_EmptyLevel
			// 
			this.btn_EmptyLevel.Location = new System.Drawing.Point(0, 0);
			this.btn_EmptyLevel.Name = "btn_EmptyLevel";
			this.btn_EmptyLevel.Size = new System.Drawing.Size(75, 23);
			this.btn_EmptyLevel.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(13, 13);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(306, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Create your own modules using the Divinity - Origin Sin toolset...";
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.btn_Cancel);
			this.groupBox1.Controls.Add(this.btn_Ok);
			this.groupBox1.Controls.Add(this.list_ExistingModules);
			this.groupBox1.Controls.Add(this.radio_Open);
			this.groupBox1.Controls.Add(this.radio_New);
			this.groupBox1.Location = new System.Drawing.Point(12, 39);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(312, 367);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "What would you like to do?";
			// 
			// btn_Cancel
			// 
			this.btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btn_Cancel.Location = new System.Drawing.Point(226, 338);
			this.btn_Cancel.Name = "btn_Cancel";
			this.btn_Cancel.Size = new System.Drawing.Size(75, 23);
			this.btn_Cancel.TabIndex = 2;
			this.btn_Cancel.Text = "Cancel";
			this.btn_Cancel.UseVisualStyleBackColor = true;
			// 
			// btn_Ok
			// 
			this.btn_Ok.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btn_Ok.Location = new System.Drawing.Point(145, 338);
			this.btn_Ok.Name = "btn_Ok";
			this.btn_Ok.Size = new System.Drawing.Size(75, 23);
			this.btn_Ok.TabIndex = 2;
			this.btn_Ok.Text = "Ok";
			this.btn_Ok.UseVisualStyleBackColor = true;
			// 
			// list_ExistingModules
			// 
			this.list_ExistingModules.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.list_ExistingModules.FormattingEnabled = true;
			this.list_ExistingModules.Location = new System.Drawing.Point(43, 75);
			this.list_ExistingModules.Name = "list_ExistingModules";
			this.list_ExistingModules.Size = new System.Drawing.Size(258, 251);
			this.list_ExistingModules.TabIndex = 0;
			this.list_ExistingModules.DoubleClick += new System.EventHandler(this.list_ExistingModules_DoubleClick);
			// 
			// radio_Open
			// 
			this.radio_Open.AutoSize = true;
			this.radio_Open.Checked = true;
			this.radio_Open.Location = new System.Drawing.Point(6, 42);
			this.radio_Open.Name = "radio_Open";
			this.radio_Open.Size = new System.Drawing.Size(135, 17);
			this.radio_Open.TabIndex = 1;
			this.radio_Open.TabStop = true;
			this.radio_Open.Text = "Open existing module...";
			this.radio_Open.UseVisualStyleBackColor = true;
			// 
			// radio_New
			// 
			this.radio_New.AutoSize = true;
			this.radio_New.Location = new System.Drawing.Point(6, 19);
			this.radio_New.Name = "radio_New";
			this.radio_New.Size = new System.Drawing.Size(125, 17);
			this.radio_New.TabIndex = 0;
			this.radio_New.Text = "Create new module...";
			this.radio_New.UseVisualStyleBackColor = true;
			// 
			// WelcomeScreen
			// 
			this.AcceptButton = this.btn_Ok;
			this.CancelButton = this.btn_Cancel;
			this.ClientSize = new System.Drawing.Size(336, 418);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.label1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WelcomeScreen";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Welcome!";
			this.TopMost = true;
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Button btn_EmptyLevel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton radio_New;
		private System.Windows.Forms.RadioButton radio_Open;
		private System.Windows.Forms.ListBox list_ExistingModules;
		private System.Windows.Forms.Button btn_Cancel;
		private System.Windows.Forms.Button btn_Ok;
	}
}
