namespace LSMaterialPlugin
{
    partial class NodeGraphPanel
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
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
            this.nodeGraph1 = new NodeGraph.NodeGraph();
            this.labelInfo = new System.Windows.Forms.Label();
            this.labelError = new System.Windows.Forms.Label();
            this.labelVSInstructions = new System.Windows.Forms.Label();
            this.labelPSInstructions = new System.Windows.Forms.Label();
            this.labelVSSamplers = new System.Windows.Forms.Label();
            this.labelPSSamplers = new System.Windows.Forms.Label();
            this.labelConstCount = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // nodeGraph1
            // 
            this.nodeGraph1.AllowDrop = true;
            this.nodeGraph1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(30)))), ((int)(((byte)(30)))));
            this.nodeGraph1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nodeGraph1.FocusElement = null;
            this.nodeGraph1.Location = new System.Drawing.Point(0, 0);
            this.nodeGraph1.Name = "nodeGraph1";
            this.nodeGraph1.Size = new System.Drawing.Size(625, 323);
            this.nodeGraph1.TabIndex = 0;
            this.nodeGraph1.Text = "nodeGraph1";
            // 
            // labelInfo
            // 
            this.labelInfo.AutoSize = true;
            this.labelInfo.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(30)))), ((int)(((byte)(30)))));
            this.labelInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelInfo.Font = new System.Drawing.Font("Consolas", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelInfo.ForeColor = System.Drawing.Color.Orange;
            this.labelInfo.Location = new System.Drawing.Point(0, 0);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new System.Drawing.Size(31, 13);
            this.labelInfo.TabIndex = 3;
            this.labelInfo.Text = "INFO";
            // 
            // labelError
            // 
            this.labelError.AutoSize = true;
            this.labelError.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(30)))), ((int)(((byte)(30)))));
            this.labelError.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.labelError.Font = new System.Drawing.Font("Consolas", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelError.ForeColor = System.Drawing.Color.Red;
            this.labelError.Location = new System.Drawing.Point(0, 310);
            this.labelError.Name = "labelError";
            this.labelError.Size = new System.Drawing.Size(37, 13);
            this.labelError.TabIndex = 4;
            this.labelError.Text = "ERROR";
            this.labelError.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // labelVSInstructions
            // 
            this.labelVSInstructions.AutoSize = true;
            this.labelVSInstructions.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(30)))), ((int)(((byte)(30)))));
            this.labelVSInstructions.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelVSInstructions.Font = new System.Drawing.Font("Consolas", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelVSInstructions.ForeColor = System.Drawing.Color.Green;
            this.labelVSInstructions.Location = new System.Drawing.Point(0, 13);
            this.labelVSInstructions.Name = "labelVSInstructions";
            this.labelVSInstructions.Size = new System.Drawing.Size(97, 13);
            this.labelVSInstructions.TabIndex = 5;
            this.labelVSInstructions.Text = "VS instructions";
            // 
            // labelPSInstructions
            // 
            this.labelPSInstructions.AutoSize = true;
            this.labelPSInstructions.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(30)))), ((int)(((byte)(30)))));
            this.labelPSInstructions.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelPSInstructions.Font = new System.Drawing.Font("Consolas", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelPSInstructions.ForeColor = System.Drawing.Color.Green;
            this.labelPSInstructions.Location = new System.Drawing.Point(0, 26);
            this.labelPSInstructions.Name = "labelPSInstructions";
            this.labelPSInstructions.Size = new System.Drawing.Size(97, 13);
            this.labelPSInstructions.TabIndex = 6;
            this.labelPSInstructions.Text = "PS instructions";
            // 
            // labelVSSamplers
            // 
            this.labelVSSamplers.AutoSize = true;
            this.labelVSSamplers.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(30)))), ((int)(((byte)(30)))));
            this.labelVSSamplers.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelVSSamplers.Font = new System.Drawing.Font("Consolas", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelVSSamplers.ForeColor = System.Drawing.Color.Green;
            this.labelVSSamplers.Location = new System.Drawing.Point(0, 39);
            this.labelVSSamplers.Name = "labelVSSamplers";
            this.labelVSSamplers.Size = new System.Drawing.Size(73, 13);
            this.labelVSSamplers.TabIndex = 7;
            this.labelVSSamplers.Text = "VS samplers";
            // 
            // labelPSSamplers
            // 
            this.labelPSSamplers.AutoSize = true;
            this.labelPSSamplers.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(30)))), ((int)(((byte)(30)))));
            this.labelPSSamplers.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelPSSamplers.Font = new System.Drawing.Font("Consolas", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelPSSamplers.ForeColor = System.Drawing.Color.Green;
            this.labelPSSamplers.Location = new System.Drawing.Point(0, 52);
            this.labelPSSamplers.Name = "labelPSSamplers";
            this.labelPSSamplers.Size = new System.Drawing.Size(73, 13);
            this.labelPSSamplers.TabIndex = 8;
            this.labelPSSamplers.Text = "PS samplers";
            // 
            // labelConstCount
            // 
            this.labelConstCount.AutoSize = true;
            this.labelConstCount.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(30)))), ((int)(((byte)(30)))));
            this.labelConstCount.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelConstCount.Font = new System.Drawing.Font("Consolas", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelConstCount.ForeColor = System.Drawing.Color.Green;
            this.labelConstCount.Location = new System.Drawing.Point(0, 52);
            this.labelConstCount.Name = "labelConstCount";
            this.labelConstCount.Size = new System.Drawing.Size(73, 13);
            this.labelConstCount.TabIndex = 8;
            this.labelConstCount.Text = "Const Count";
            // 
            // NodeGraphPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(625, 323);
            this.Controls.Add(this.labelConstCount);
            this.Controls.Add(this.labelPSSamplers);
            this.Controls.Add(this.labelVSSamplers);
            this.Controls.Add(this.labelPSInstructions);
            this.Controls.Add(this.labelVSInstructions);
            this.Controls.Add(this.labelError);
            this.Controls.Add(this.labelInfo);
            this.Controls.Add(this.nodeGraph1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "NodeGraphPanel";
            this.Text = "Node Graph";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private NodeGraph.NodeGraph nodeGraph1;
        private System.Windows.Forms.Label labelInfo;
        private System.Windows.Forms.Label labelError;
        private System.Windows.Forms.Label labelVSInstructions;
        private System.Windows.Forms.Label labelPSInstructions;
        private System.Windows.Forms.Label labelVSSamplers;
        private System.Windows.Forms.Label labelPSSamplers;
        private System.Windows.Forms.Label labelConstCount;
    }
}
