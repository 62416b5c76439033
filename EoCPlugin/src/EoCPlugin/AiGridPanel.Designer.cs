using EoCPlugin;

namespace EoCPlugin
{
    partial class AiGridPanel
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
            if (disposing)
            {
                AiGridManager.Instance.SetVisual(eoc.AiGridVisual.ETextureLayer.None);
                MaterialGridManager.Instance.SetVisual(eoc.AiGridVisual.ETextureLayer.None);
                    if (components != null)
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EoCPlugin.AiGridPanel));
            this.btn_Save = new System.Windows.Forms.ToolStripButton();
            this.btn_Load = new System.Windows.Forms.ToolStripButton();
            this.btn_Generate = new System.Windows.Forms.Button();
            this.lstLayers = new System.Windows.Forms.CheckedListBox();
            this.btn_ClearPainted = new System.Windows.Forms.Button();
            this.btn_ClearSurfaces = new System.Windows.Forms.Button();
            this.worker = new System.ComponentModel.BackgroundWorker();
            this.AiTileTypeComboBox = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.m_GenerateMaterialGridBtn = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_HideGrids = new System.Windows.Forms.RadioButton();
            this.m_ShowMaterialGrid = new System.Windows.Forms.RadioButton();
            this.m_ShowAi = new System.Windows.Forms.RadioButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.m_GridProjectiles = new System.Windows.Forms.RadioButton();
            this.m_GridVision = new System.Windows.Forms.RadioButton();
            this.m_GridMovement = new System.Windows.Forms.RadioButton();
            this.label2 = new System.Windows.Forms.Label();
            this.btn_PartialGenerate = new System.Windows.Forms.Button();
            this.toolStrip1 = new AlnoTix.GuiToolStrip();
            this.tsbCheckout = new System.Windows.Forms.ToolStripButton();
            this.btn_SeedFill = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btn_Save
            // 
            this.btn_Save.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btn_Save.Image = ((System.Drawing.Image)(resources.GetObject("btn_Save.Image")));
            this.btn_Save.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btn_Save.Name = "btn_Save";
            this.btn_Save.Size = new System.Drawing.Size(23, 22);
            this.btn_Save.Text = "Save";
            this.btn_Save.Click += new System.EventHandler(this.btn_Save_Click);
            // 
            // btn_Load
            // 
            this.btn_Load.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btn_Load.Image = ((System.Drawing.Image)(resources.GetObject("btn_Load.Image")));
            this.btn_Load.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btn_Load.Name = "btn_Load";
            this.btn_Load.Size = new System.Drawing.Size(23, 22);
            this.btn_Load.Text = "Load";
            this.btn_Load.Click += new System.EventHandler(this.btn_Load_Click);
            // 
            // btn_Generate
            // 
            this.btn_Generate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_Generate.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btn_Generate.Location = new System.Drawing.Point(11, 26);
            this.btn_Generate.Name = "btn_Generate";
            this.btn_Generate.Size = new System.Drawing.Size(215, 61);
            this.btn_Generate.TabIndex = 1;
            this.btn_Generate.Text = "FULL Generate";
            this.btn_Generate.UseVisualStyleBackColor = true;
            this.btn_Generate.Click += new System.EventHandler(this.btn_Generate_Click);
            // 
            // lstLayers
            // 
            this.lstLayers.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstLayers.CheckOnClick = true;
            this.lstLayers.FormattingEnabled = true;
            this.lstLayers.Items.AddRange(new object[] {
            "Merged",
            "Generated",
            "Painted",
            "Surfaces",
            "Dynamics"});
            this.lstLayers.Location = new System.Drawing.Point(6, 140);
            this.lstLayers.Name = "lstLayers";
            this.lstLayers.Size = new System.Drawing.Size(200, 79);
            this.lstLayers.TabIndex = 3;
            this.lstLayers.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lstLayers_ItemCheck);
            // 
            // btn_ClearPainted
            // 
            this.btn_ClearPainted.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_ClearPainted.Location = new System.Drawing.Point(10, 227);
            this.btn_ClearPainted.Name = "btn_ClearPainted";
            this.btn_ClearPainted.Size = new System.Drawing.Size(215, 23);
            this.btn_ClearPainted.TabIndex = 4;
            this.btn_ClearPainted.Text = "Clear painted";
            this.btn_ClearPainted.UseVisualStyleBackColor = true;
            this.btn_ClearPainted.Click += new System.EventHandler(this.btn_ClearPainted_Click);
            // 
            // btn_ClearSurfaces
            // 
            this.btn_ClearSurfaces.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_ClearSurfaces.Location = new System.Drawing.Point(11, 256);
            this.btn_ClearSurfaces.Name = "btn_ClearSurfaces";
            this.btn_ClearSurfaces.Size = new System.Drawing.Size(215, 23);
            this.btn_ClearSurfaces.TabIndex = 7;
            this.btn_ClearSurfaces.Text = "Clear surfaces";
            this.btn_ClearSurfaces.UseVisualStyleBackColor = true;
            this.btn_ClearSurfaces.Click += new System.EventHandler(this.btn_ClearSurfaces_Click);
            // 
            // worker
            // 
            this.worker.WorkerReportsProgress = true;
            this.worker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.worker_DoWork);
            this.worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.worker_RunWorkerCompleted);
            this.worker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.worker_ProgressChanged);
            // 
            // AiTileTypeComboBox
            // 
            this.AiTileTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.AiTileTypeComboBox.FormattingEnabled = true;
            this.AiTileTypeComboBox.Items.AddRange(new object[] {
            "Allow",
            "Block",
            "Water",
            "Ice",
            "Ooze",
            "Fire",
            "Electrified",
            "Oil",
            "Lava",
            "Blood",
            "Blood_Frozen",
            "Blood_Electrified",
            "Cloud_Poison",
            "Cloud_Static",
            "Cloud_Steam",
            "Cloud_Smoke",
            "Surface_Irreplaceable"});
            this.AiTileTypeComboBox.Location = new System.Drawing.Point(81, 90);
            this.AiTileTypeComboBox.Name = "AiTileTypeComboBox";
            this.AiTileTypeComboBox.Size = new System.Drawing.Size(113, 21);
            this.AiTileTypeComboBox.TabIndex = 5;
            this.AiTileTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.selectedTileType_Changed);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(4, 93);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(63, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "AiTile Type:";
            // 
            // m_GenerateMaterialGridBtn
            // 
            this.m_GenerateMaterialGridBtn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_GenerateMaterialGridBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_GenerateMaterialGridBtn.Location = new System.Drawing.Point(9, 546);
            this.m_GenerateMaterialGridBtn.Name = "m_GenerateMaterialGridBtn";
            this.m_GenerateMaterialGridBtn.Size = new System.Drawing.Size(215, 61);
            this.m_GenerateMaterialGridBtn.TabIndex = 5;
            this.m_GenerateMaterialGridBtn.Text = "Generate Material Grid";
            this.m_GenerateMaterialGridBtn.UseVisualStyleBackColor = true;
            this.m_GenerateMaterialGridBtn.Click += new System.EventHandler(this.btn_GenerateMaterialGrid_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_HideGrids);
            this.groupBox1.Controls.Add(this.m_ShowMaterialGrid);
            this.groupBox1.Controls.Add(this.m_ShowAi);
            this.groupBox1.Location = new System.Drawing.Point(12, 613);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(213, 88);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Show";
            // 
            // m_HideGrids
            // 
            this.m_HideGrids.AutoSize = true;
            this.m_HideGrids.Checked = true;
            this.m_HideGrids.Location = new System.Drawing.Point(6, 65);
            this.m_HideGrids.Name = "m_HideGrids";
            this.m_HideGrids.Size = new System.Drawing.Size(72, 17);
            this.m_HideGrids.TabIndex = 2;
            this.m_HideGrids.TabStop = true;
            this.m_HideGrids.Text = "Hide grids";
            this.m_HideGrids.UseVisualStyleBackColor = true;
            this.m_HideGrids.CheckedChanged += new System.EventHandler(this.VisibilityRadioButtonChanged);
            // 
            // m_ShowMaterialGrid
            // 
            this.m_ShowMaterialGrid.AutoSize = true;
            this.m_ShowMaterialGrid.Location = new System.Drawing.Point(6, 42);
            this.m_ShowMaterialGrid.Name = "m_ShowMaterialGrid";
            this.m_ShowMaterialGrid.Size = new System.Drawing.Size(111, 17);
            this.m_ShowMaterialGrid.TabIndex = 1;
            this.m_ShowMaterialGrid.Text = "Show material grid";
            this.m_ShowMaterialGrid.UseVisualStyleBackColor = true;
            this.m_ShowMaterialGrid.CheckedChanged += new System.EventHandler(this.VisibilityRadioButtonChanged);
            // 
            // m_ShowAi
            // 
            this.m_ShowAi.AutoSize = true;
            this.m_ShowAi.Location = new System.Drawing.Point(6, 19);
            this.m_ShowAi.Name = "m_ShowAi";
            this.m_ShowAi.Size = new System.Drawing.Size(83, 17);
            this.m_ShowAi.TabIndex = 0;
            this.m_ShowAi.Text = "Show ai grid";
            this.m_ShowAi.UseVisualStyleBackColor = true;
            this.m_ShowAi.CheckedChanged += new System.EventHandler(this.VisibilityRadioButtonChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.m_GridProjectiles);
            this.groupBox2.Controls.Add(this.m_GridVision);
            this.groupBox2.Controls.Add(this.m_GridMovement);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.lstLayers);
            this.groupBox2.Controls.Add(this.AiTileTypeComboBox);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Location = new System.Drawing.Point(11, 313);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(213, 229);
            this.groupBox2.TabIndex = 8;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Paint Grid";
            // 
            // m_GridProjectiles
            // 
            this.m_GridProjectiles.AutoSize = true;
            this.m_GridProjectiles.Location = new System.Drawing.Point(11, 65);
            this.m_GridProjectiles.Name = "m_GridProjectiles";
            this.m_GridProjectiles.Size = new System.Drawing.Size(73, 17);
            this.m_GridProjectiles.TabIndex = 8;
            this.m_GridProjectiles.Text = "Projectiles";
            this.m_GridProjectiles.UseVisualStyleBackColor = true;
            this.m_GridProjectiles.CheckedChanged += new System.EventHandler(this.gridChanged);
            // 
            // m_GridVision
            // 
            this.m_GridVision.AutoSize = true;
            this.m_GridVision.Location = new System.Drawing.Point(11, 42);
            this.m_GridVision.Name = "m_GridVision";
            this.m_GridVision.Size = new System.Drawing.Size(53, 17);
            this.m_GridVision.TabIndex = 8;
            this.m_GridVision.Text = "Vision";
            this.m_GridVision.UseVisualStyleBackColor = true;
            this.m_GridVision.CheckedChanged += new System.EventHandler(this.gridChanged);
            // 
            // m_GridMovement
            // 
            this.m_GridMovement.AutoSize = true;
            this.m_GridMovement.Checked = true;
            this.m_GridMovement.Location = new System.Drawing.Point(11, 19);
            this.m_GridMovement.Name = "m_GridMovement";
            this.m_GridMovement.Size = new System.Drawing.Size(75, 17);
            this.m_GridMovement.TabIndex = 8;
            this.m_GridMovement.TabStop = true;
            this.m_GridMovement.Text = "Movement";
            this.m_GridMovement.UseVisualStyleBackColor = true;
            this.m_GridMovement.CheckedChanged += new System.EventHandler(this.gridChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 124);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(74, 13);
            this.label2.TabIndex = 7;
            this.label2.Text = "Visible Layers:";
            // 
            // btn_PartialGenerate
            // 
            this.btn_PartialGenerate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_PartialGenerate.Enabled = false;
            this.btn_PartialGenerate.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btn_PartialGenerate.Location = new System.Drawing.Point(10, 93);
            this.btn_PartialGenerate.Name = "btn_PartialGenerate";
            this.btn_PartialGenerate.Size = new System.Drawing.Size(215, 61);
            this.btn_PartialGenerate.TabIndex = 9;
            this.btn_PartialGenerate.Text = "PARTIAL Generate";
            this.btn_PartialGenerate.UseVisualStyleBackColor = true;
            this.btn_PartialGenerate.Click += new System.EventHandler(this.btn_PartialGenerate_Click);
            // 
            // toolStrip1
            // 
            this.toolStrip1.ClickThrough = true;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btn_Save,
            this.btn_Load,
            this.tsbCheckout});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(238, 25);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // tsbCheckout
            // 
            this.tsbCheckout.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbCheckout.Image = ((System.Drawing.Image)(resources.GetObject("tsbCheckout.Image")));
            this.tsbCheckout.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbCheckout.Name = "tsbCheckout";
            this.tsbCheckout.Size = new System.Drawing.Size(23, 22);
            this.tsbCheckout.Text = "Checkout";
            this.tsbCheckout.Click += new System.EventHandler(this.OnTsbCheckoutClick);
            // 
            // btn_SeedFill
            // 
            this.btn_SeedFill.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_SeedFill.Enabled = false;
            this.btn_SeedFill.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btn_SeedFill.Location = new System.Drawing.Point(10, 160);
            this.btn_SeedFill.Name = "btn_SeedFill";
            this.btn_SeedFill.Size = new System.Drawing.Size(215, 61);
            this.btn_SeedFill.TabIndex = 10;
            this.btn_SeedFill.Text = "SEED FILL";
            this.btn_SeedFill.UseVisualStyleBackColor = true;
            this.btn_SeedFill.Click += new System.EventHandler(this.btn_SeedFill_Click);
            // 
            // AiGridPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(238, 729);
            this.Controls.Add(this.btn_SeedFill);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.btn_PartialGenerate);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.m_GenerateMaterialGridBtn);
            this.Controls.Add(this.btn_ClearPainted);
            this.Controls.Add(this.btn_ClearSurfaces);
            this.Controls.Add(this.btn_Generate);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "AiGridPanel";
            this.Text = "AiGridPanel";
            this.Load += new System.EventHandler(this.AiGridPanel_Load);
            this.Closed += new System.EventHandler(this.AiGridPanel_Closed);
            this.VisibleChanged += new System.EventHandler(this.AiGridPanel_VisibleChanged);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public virtual System.Drawing.Image ButtonImage => (System.Drawing.Image)null;
        public virtual System.EventHandler EditorStartedHandler => OnEditorModeActivated;
        public virtual System.EventHandler EditorStoppedHandler => OnEditorModeDeactivated;
        public virtual System.EventHandler ClientEditorStartedHandler => null;
        public virtual System.EventHandler ClientEditorStoppedHandler => null;
        public virtual void Save()
        {
        }
    }
}
