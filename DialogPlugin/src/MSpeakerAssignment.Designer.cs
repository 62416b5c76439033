namespace AlreRio
{
    partial class MSpeakerAssignment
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_AvailableSpeakers = new System.Windows.Forms.ListBox();
            this.m_ActiveSpeakers = new System.Windows.Forms.ListBox();
            this.m_Cancel = new System.Windows.Forms.Button();
            this.m_OK = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.m_AddSpeakers = new System.Windows.Forms.Button();
            this.m_RemoveSpeakers = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.m_Filter = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_AvailableSpeakers
            // 
            this.m_AvailableSpeakers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_AvailableSpeakers.FormattingEnabled = true;
            this.m_AvailableSpeakers.HorizontalScrollbar = true;
            this.m_AvailableSpeakers.Location = new System.Drawing.Point(3, 3);
            this.m_AvailableSpeakers.Name = "m_AvailableSpeakers";
            this.m_AvailableSpeakers.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.m_AvailableSpeakers.Size = new System.Drawing.Size(222, 252);
            this.m_AvailableSpeakers.Sorted = true;
            this.m_AvailableSpeakers.TabIndex = 1;
            this.m_AvailableSpeakers.SelectedIndexChanged += new System.EventHandler(this.m_AvailableSpeakers_SelectedIndexChanged);
            this.m_AvailableSpeakers.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.m_AvailableSpeakers_MouseDoubleClick);
            // 
            // m_ActiveSpeakers
            // 
            this.m_ActiveSpeakers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_ActiveSpeakers.FormattingEnabled = true;
            this.m_ActiveSpeakers.Location = new System.Drawing.Point(267, 3);
            this.m_ActiveSpeakers.Name = "m_ActiveSpeakers";
            this.m_ActiveSpeakers.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.m_ActiveSpeakers.Size = new System.Drawing.Size(222, 252);
            this.m_ActiveSpeakers.Sorted = true;
            this.m_ActiveSpeakers.TabIndex = 4;
            this.m_ActiveSpeakers.SelectedIndexChanged += new System.EventHandler(this.m_ActiveSpeakers_SelectedIndexChanged);
            this.m_ActiveSpeakers.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.m_ActiveSpeakers_MouseDoubleClick);
            // 
            // m_Cancel
            // 
            this.m_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_Cancel.Location = new System.Drawing.Point(409, 323);
            this.m_Cancel.Name = "m_Cancel";
            this.m_Cancel.Size = new System.Drawing.Size(75, 23);
            this.m_Cancel.TabIndex = 6;
            this.m_Cancel.Text = "Cancel";
            this.m_Cancel.UseVisualStyleBackColor = true;
            this.m_Cancel.Click += new System.EventHandler(this.m_Cancel_Click);
            // 
            // m_OK
            // 
            this.m_OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_OK.Location = new System.Drawing.Point(328, 323);
            this.m_OK.Name = "m_OK";
            this.m_OK.Size = new System.Drawing.Size(75, 23);
            this.m_OK.TabIndex = 5;
            this.m_OK.Text = "OK";
            this.m_OK.UseVisualStyleBackColor = true;
            this.m_OK.Click += new System.EventHandler(this.m_OK_Click);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(352, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(37, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Active";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_AddSpeakers
            // 
            this.m_AddSpeakers.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_AddSpeakers.Enabled = false;
            this.m_AddSpeakers.Location = new System.Drawing.Point(3, 57);
            this.m_AddSpeakers.Name = "m_AddSpeakers";
            this.m_AddSpeakers.Size = new System.Drawing.Size(23, 23);
            this.m_AddSpeakers.TabIndex = 2;
            this.m_AddSpeakers.Text = ">";
            this.m_AddSpeakers.UseVisualStyleBackColor = true;
            this.m_AddSpeakers.Click += new System.EventHandler(this.m_AddSpeakers_Click);
            // 
            // m_RemoveSpeakers
            // 
            this.m_RemoveSpeakers.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_RemoveSpeakers.Enabled = false;
            this.m_RemoveSpeakers.Location = new System.Drawing.Point(3, 96);
            this.m_RemoveSpeakers.Name = "m_RemoveSpeakers";
            this.m_RemoveSpeakers.Size = new System.Drawing.Size(23, 23);
            this.m_RemoveSpeakers.TabIndex = 3;
            this.m_RemoveSpeakers.Text = "<";
            this.m_RemoveSpeakers.UseVisualStyleBackColor = true;
            this.m_RemoveSpeakers.Click += new System.EventHandler(this.m_RemoveSpeakers_Click);
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(72, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(50, 13);
            this.label2.TabIndex = 7;
            this.label2.Text = "Available";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_Filter
            // 
            this.m_Filter.Location = new System.Drawing.Point(50, 289);
            this.m_Filter.Name = "m_Filter";
            this.m_Filter.Size = new System.Drawing.Size(135, 20);
            this.m_Filter.TabIndex = 0;
            this.m_Filter.TextChanged += new System.EventHandler(this.m_Filter_TextChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 292);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(32, 13);
            this.label3.TabIndex = 9;
            this.label3.Text = "Filter:";
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.ColumnCount = 3;
            this.panel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.panel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 36F));
            this.panel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.panel1.Controls.Add(this.m_ActiveSpeakers, 2, 0);
            this.panel1.Controls.Add(this.m_AvailableSpeakers, 0, 0);
            this.panel1.Controls.Add(this.panel2, 1, 0);
            this.panel1.Location = new System.Drawing.Point(1, 25);
            this.panel1.Name = "panel1";
            this.panel1.RowCount = 1;
            this.panel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.panel1.Size = new System.Drawing.Size(492, 258);
            this.panel1.TabIndex = 10;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.m_AddSpeakers);
            this.panel2.Controls.Add(this.m_RemoveSpeakers);
            this.panel2.Location = new System.Drawing.Point(231, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(30, 252);
            this.panel2.TabIndex = 2;
            // 
            // MSpeakerAssignment
            // 
            this.AcceptButton = this.m_OK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_Cancel;
            this.ClientSize = new System.Drawing.Size(496, 349);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_Filter);
            this.Controls.Add(this.m_OK);
            this.Controls.Add(this.m_Cancel);
            this.Name = "MSpeakerAssignment";
            this.Text = "Assign Speakers";
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ListBox m_AvailableSpeakers;
        private System.Windows.Forms.ListBox m_ActiveSpeakers;
        private System.Windows.Forms.Button m_Cancel;
        private System.Windows.Forms.Button m_OK;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button m_AddSpeakers;
        private System.Windows.Forms.Button m_RemoveSpeakers;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox m_Filter;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TableLayoutPanel panel1;
        private System.Windows.Forms.Panel panel2;
    }
}
