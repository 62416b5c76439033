namespace EoCPlugin
{
    partial class MDualDialogPlayerWindow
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
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.m_OK = new System.Windows.Forms.Button();
            this.m_PlayerCount = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.m_PlayerCount)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(253, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "How many players would you like in this dual dialog?";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 36);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(21, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Nr:";
            // 
            // m_OK
            // 
            this.m_OK.Location = new System.Drawing.Point(190, 58);
            this.m_OK.Name = "m_OK";
            this.m_OK.Size = new System.Drawing.Size(75, 23);
            this.m_OK.TabIndex = 2;
            this.m_OK.Text = "OK";
            this.m_OK.UseVisualStyleBackColor = true;
            this.m_OK.Click += new System.EventHandler(this.m_OK_Click);
            // 
            // m_PlayerCount
            // 
            this.m_PlayerCount.Location = new System.Drawing.Point(39, 34);
            this.m_PlayerCount.Maximum = new decimal(new int[] { 4, 0, 0, 0 });
            this.m_PlayerCount.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.m_PlayerCount.Name = "m_PlayerCount";
            this.m_PlayerCount.Size = new System.Drawing.Size(120, 20);
            this.m_PlayerCount.TabIndex = 3;
            this.m_PlayerCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.m_PlayerCount.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // MDualDialogPlayerWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(269, 82);
            this.Controls.Add(this.m_PlayerCount);
            this.Controls.Add(this.m_OK);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MDualDialogPlayerWindow";
            this.Text = "Enter number of players";
            ((System.ComponentModel.ISupportInitialize)(this.m_PlayerCount)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button m_OK;
        private System.Windows.Forms.NumericUpDown m_PlayerCount;
    }
}
