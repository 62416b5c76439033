/*
 * Defines a fixed-size dialog in which the user picks a resource package from a drop-down list and
 * types a name. Ok and Cancel set DialogResult and close the form. The caller reads the choice
 * afterwards with GetPackage and GetName.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

using AlnoTix;
using WeifenLuo.WinFormsUI.Docking;


namespace DortaLor
{
	/// <summary>
	/// Uses a dark grey background, white labels, and no maximize or minimize buttons.
	/// </summary>
	public class SelectTargetPackage : Form
	{
		private System.Windows.Forms.Label lblResPack;
        private System.Windows.Forms.ComboBox cbPackages;
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOk;
		/// <summary>
		/// Holds designer-created components that Dispose releases.
		/// </summary>
		private System.ComponentModel.Container components = null;

		
		public string GetPackage()
		{
            // With no selection SelectedIndex is -1, and the method returns an empty string
            // instead of throwing.
            if (cbPackages.SelectedIndex >= 0)
            {
                return cbPackages.SelectedItem.ToString();
            }
            return "";
        }

        public string GetName()
        {
            // Returned as typed, untrimmed, and possibly empty.
            return txtName.Text;
        }

		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				// Designer components are released only when disposing is true, before the base
				// form disposes.
				if( components != null ) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblResPack = new System.Windows.Forms.Label();
			this.cbPackages = new System.Windows.Forms.ComboBox();
			this.txtName = new System.Windows.Forms.TextBox();
			this.lblName = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblResPack
			// 
			this.lblResPack.ForeColor = System.Drawing.Color.White;
			this.lblResPack.AutoSize = true;
			this.lblResPack.Location = new System.Drawing.Point(12, 9);
			this.lblResPack.Name = "lblResPack";
			this.lblResPack.Size = new System.Drawing.Size(101, 13);
			this.lblResPack.TabIndex = 0;
			this.lblResPack.Text = "Resource package:";
			// 
			// cbPackages
			// 
			this.cbPackages.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbPackages.FormattingEnabled = true;
			this.cbPackages.Location = new System.Drawing.Point(12, 25);
			this.cbPackages.Name = "cbPackages";
			this.cbPackages.Size = new System.Drawing.Size(576, 21);
			this.cbPackages.TabIndex = 1;
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(12, 73);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(576, 20);
			this.txtName.TabIndex = 2;
			// 
			// lblName
			// 
			this.lblName.ForeColor = System.Drawing.Color.White;
			this.lblName.AutoSize = true;
			this.lblName.Location = new System.Drawing.Point(12, 57);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(38, 13);
			this.lblName.TabIndex = 2;
			this.lblName.Text = "Name: ";
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(513, 107);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.BtnCancelClick);
			// 
			// btnOk
			// 
			this.btnOk.Location = new System.Drawing.Point(432, 107);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(75, 23);
			this.btnOk.TabIndex = 5;
			this.btnOk.Text = "Ok";
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new System.EventHandler(this.BtnOkClick);
			// 
			// SelectTargetPackage
			// 
			this.ClientSize = new System.Drawing.Size(600, 142);
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(56)))), ((int)(((byte)(56)))), ((int)(((byte)(56)))));
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.lblName);
			this.Controls.Add(this.cbPackages);
			this.Controls.Add(this.lblResPack);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelectTargetPackage";
			this.Text = "Select Target Package";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
		private void BtnOkClick(object sender, EventArgs e)
		{
			// Setting DialogResult before Close makes ShowDialog return OK to the caller.
			DialogResult = DialogResult.OK;
			Close();
		}

		private void BtnCancelClick(object sender, EventArgs e)
		{
			// Setting Cancel lets the caller tell this button apart from Ok.
			DialogResult = DialogResult.Cancel;
			Close();
		}
	}
}
