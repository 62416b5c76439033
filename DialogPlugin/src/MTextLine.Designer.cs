namespace AlreRio
{
	partial class MTextLine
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
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MTextLine));
			this.m_Text = new System.Windows.Forms.RichTextBox();
			this.m_Remove = new System.Windows.Forms.Button();
			this.m_View = new System.Windows.Forms.CheckBox();
			this.m_Stub = new System.Windows.Forms.CheckBox();
			this.m_ViewToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// m_Text
			// 
			this.m_Text.Location = new System.Drawing.Point(3, 3);
			this.m_Text.Name = "m_Text";
			this.m_Text.Size = new System.Drawing.Size(640, 88);
			this.m_Text.TabIndex = 0;
			this.m_Text.Text = "";
			this.m_Text.TextChanged += new System.EventHandler(this.m_Text_TextChanged);
			// 
			// m_Remove
			// 
			this.m_Remove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_Remove.Location = new System.Drawing.Point(661, 3);
			this.m_Remove.Name = "m_Remove";
			this.m_Remove.Size = new System.Drawing.Size(36, 36);
			this.m_Remove.TabIndex = 1;
			this.m_Remove.Text = "X";
			this.m_Remove.UseVisualStyleBackColor = true;
			this.m_Remove.Click += new System.EventHandler(this.m_Remove_Click);
			// 
			// m_View
			// 
			this.m_View.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_View.Appearance = System.Windows.Forms.Appearance.Button;
			this.m_View.Enabled = false;
			this.m_View.Image = ((System.Drawing.Image)(resources.GetObject("m_View.Image")));
			this.m_View.Location = new System.Drawing.Point(702, 3);
			this.m_View.Name = "m_View";
			this.m_View.Size = new System.Drawing.Size(36, 36);
			this.m_View.TabIndex = 2;
			this.m_ViewToolTip.SetToolTip(this.m_View, "Toggle to show the translated string from the loca table");
			this.m_View.UseVisualStyleBackColor = true;
			this.m_View.CheckedChanged += new System.EventHandler(this.OnViewCheckedChanged);
			// 
			// m_Stub
			// 
			this.m_Stub.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_Stub.AutoSize = true;
			this.m_Stub.Checked = true;
			this.m_Stub.CheckState = System.Windows.Forms.CheckState.Checked;
			this.m_Stub.Location = new System.Drawing.Point(649, 68);
			this.m_Stub.Name = "m_Stub";
			this.m_Stub.Size = new System.Drawing.Size(48, 17);
			this.m_Stub.TabIndex = 3;
			this.m_Stub.Text = "Stub";
			this.m_Stub.UseVisualStyleBackColor = true;
			this.m_Stub.CheckedChanged += new System.EventHandler(this.m_Stub_CheckedChanged);
			// 
			// MTextLine
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_Stub);
			this.Controls.Add(this.m_Remove);
			this.Controls.Add(this.m_View);
			this.Controls.Add(this.m_Text);
			this.Name = "MTextLine";
			this.Size = new System.Drawing.Size(743, 94);
			this.Enter += new System.EventHandler(this.MTextLine_Enter);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		public MTextLine()
		{
			InitializeComponent();

			// Start up in a un-selected state.
			m_Selected = false;
			m_ParentEditor = null;

			// Set up empty text strings
			m_OldRTFText = "";
			m_InputText = "";
			m_TranslatedText = "";

			m_Text.LostFocus += new System.EventHandler(m_Text_Leave);
			m_Text.SelectionChanged += new System.EventHandler(m_Text_SelectionChanged);
			m_Text.Font = System.Drawing.SystemFonts.CaptionFont;
		}
	}
}
