namespace AlreRio
{
    partial class MSpeakerEntry
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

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
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_EditSpeakerList = new System.Windows.Forms.Button();
            this.m_SpeakerList = new System.Windows.Forms.TextBox();
            this.m_IndexLabel = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.m_EditSpeakerList);
            this.groupBox1.Controls.Add(this.m_SpeakerList);
            this.groupBox1.Controls.Add(this.m_IndexLabel);
            this.groupBox1.Location = new System.Drawing.Point(2, -1);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(236, 37);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // m_EditSpeakerList
            // 
            this.m_EditSpeakerList.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_EditSpeakerList.Location = new System.Drawing.Point(190, 10);
            this.m_EditSpeakerList.Name = "m_EditSpeakerList";
            this.m_EditSpeakerList.Size = new System.Drawing.Size(41, 22);
            this.m_EditSpeakerList.TabIndex = 2;
            this.m_EditSpeakerList.Text = "Edit";
            this.m_EditSpeakerList.UseVisualStyleBackColor = true;
            this.m_EditSpeakerList.Click += new System.EventHandler(this.m_EditSpeakerList_Click);
            // 
            // m_SpeakerList
            // 
            this.m_SpeakerList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_SpeakerList.Location = new System.Drawing.Point(28, 11);
            this.m_SpeakerList.Name = "m_SpeakerList";
            this.m_SpeakerList.ReadOnly = true;
            this.m_SpeakerList.Size = new System.Drawing.Size(154, 20);
            this.m_SpeakerList.TabIndex = 1;
            // 
            // m_IndexLabel
            // 
            this.m_IndexLabel.AutoSize = true;
            this.m_IndexLabel.Location = new System.Drawing.Point(6, 15);
            this.m_IndexLabel.Name = "m_IndexLabel";
            this.m_IndexLabel.Size = new System.Drawing.Size(16, 13);
            this.m_IndexLabel.TabIndex = 0;
            this.m_IndexLabel.Text = "9.";
            // 
            // MSpeakerEntry
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "MSpeakerEntry";
            this.Size = new System.Drawing.Size(240, 40);
            this.Enter += new System.EventHandler(this.MSpeakerEntry_Enter);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label m_IndexLabel;
        private System.Windows.Forms.Button m_EditSpeakerList;
        private System.Windows.Forms.TextBox m_SpeakerList;
    }
}
