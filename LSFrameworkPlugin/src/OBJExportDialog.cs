/*
 * Form that shows how many objects are selected and collects an export path plus two option
 * checkboxes. The constructor hooks UpdateInfo to the SelectionManager singleton's select and
 * deselect events, then calls it once directly so the label is filled before any event arrives.
 * The Export button stays disabled until the path box holds text. The browse button fills that box
 * from a save dialog, which raises the same TextChanged handler. Cancel closes the form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using AlnoTix;

namespace DortaLor
{
    /// <summary>
    /// User interface for exporting objects as .OBJ.
    /// </summary>
    public partial class OBJExportDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// List of UI elements.
        /// </summary>
        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.TextBox txtExportPath;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnExportPath;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label lblObjCount;
        private System.Windows.Forms.CheckBox cbExportGroups;
        private System.Windows.Forms.CheckBox cbFlipZ;

        /// <summary>
        /// Default container required for windows forms.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Constructor.
        /// </summary>
        public OBJExportDialog()
        {
            InitializeComponent();
            // Both events go to the same handler, which reads the new count from args.Selection.
            SelectionManager.Instance.ObjectsSelected += new EventHandler<SelectionEventArgs>(UpdateInfo);
            SelectionManager.Instance.ObjectsDeselected += new EventHandler<SelectionEventArgs>(UpdateInfo);

            // Passing null args makes UpdateInfo read CurrentSelection instead, so objects
            // selected before the dialog opened are counted.
            UpdateInfo(null, null);
        }

        /// <summary>
        /// Updates information about currently selected objects.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args">Selection arguments</param>
        public void UpdateInfo(object sender, SelectionEventArgs args)
        {
            // Null args mark a direct call rather than an event, so the count comes from the
            // manager's current selection.
            if (args == null)
                lblObjCount.Text = "Object count: " + SelectionManager.Instance.CurrentSelection.Count;
            else
                lblObjCount.Text = "Object count: " + args.Selection.Count;

            // Any change in selection resets the progress bar to empty.
            progressBar1.Value = 0;
        }


        #region Windows_Forms_Stuff
        /// <summary>
        /// Dispose.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                try
                {
                    // This null check is needed because InitializeComponent never assigns
                    // components.
                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
                finally
                {
                    // The finally block makes base disposal run even if disposing the container
                    // throws.
                    base.Dispose( disposing );
                }
            }
            else
            {
                base.Dispose( disposing );
            }
        }

        /// <summary>
        /// Initializes the GUI.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnExport = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.txtExportPath = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnExportPath = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cbExportGroups = new System.Windows.Forms.CheckBox();
            this.cbFlipZ = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.lblObjCount = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnExport
            // 
            this.btnExport.Enabled = false;
            this.btnExport.Location = new System.Drawing.Point(261, 210);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(75, 30);
            this.btnExport.TabIndex = 0;
            this.btnExport.Text = "Export";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(342, 210);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 30);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(8, 210);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(247, 30);
            this.progressBar1.TabIndex = 2;
            // 
            // txtExportPath
            // 
            this.txtExportPath.Location = new System.Drawing.Point(15, 25);
            this.txtExportPath.Name = "txtExportPath";
            this.txtExportPath.Size = new System.Drawing.Size(366, 20);
            this.txtExportPath.TabIndex = 3;
            this.txtExportPath.TextChanged += new System.EventHandler(this.txtExportPath_TextChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(64, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Export path:";
            // 
            // btnExportPath
            // 
            this.btnExportPath.Location = new System.Drawing.Point(387, 23);
            this.btnExportPath.Name = "btnExportPath";
            this.btnExportPath.Size = new System.Drawing.Size(30, 24);
            this.btnExportPath.TabIndex = 5;
            this.btnExportPath.Text = "...";
            this.btnExportPath.UseVisualStyleBackColor = true;
            this.btnExportPath.Click += new System.EventHandler(this.btnExportPath_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cbExportGroups);
            this.groupBox1.Controls.Add(this.cbFlipZ);
            this.groupBox1.Location = new System.Drawing.Point(15, 106);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(396, 65);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Settings";
            // 
            // cbExportGroups
            // 
            this.cbExportGroups.AutoSize = true;
            this.cbExportGroups.Checked = true;
            this.cbExportGroups.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbExportGroups.Location = new System.Drawing.Point(9, 42);
            this.cbExportGroups.Name = "cbExportGroups";
            this.cbExportGroups.Size = new System.Drawing.Size(226, 17);
            this.cbExportGroups.TabIndex = 2;
            this.cbExportGroups.Text = "Export OBJ objects as OBJ groups (Max...)";
            this.cbExportGroups.UseVisualStyleBackColor = true;
            // 
            // cbFlipZ
            // 
            this.cbFlipZ.AutoSize = true;
            this.cbFlipZ.Checked = true;
            this.cbFlipZ.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbFlipZ.Location = new System.Drawing.Point(9, 19);
            this.cbFlipZ.Name = "cbFlipZ";
            this.cbFlipZ.Size = new System.Drawing.Size(143, 17);
            this.cbFlipZ.TabIndex = 0;
            this.cbFlipZ.Text = "Invert Z (Max, Blender...)";
            this.cbFlipZ.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.lblObjCount);
            this.groupBox2.Location = new System.Drawing.Point(15, 51);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(396, 49);
            this.groupBox2.TabIndex = 7;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Info";
            // 
            // lblObjCount
            // 
            this.lblObjCount.AutoSize = true;
            this.lblObjCount.Location = new System.Drawing.Point(6, 22);
            this.lblObjCount.Name = "lblObjCount";
            this.lblObjCount.Size = new System.Drawing.Size(80, 13);
            this.lblObjCount.TabIndex = 0;
            this.lblObjCount.Text = "Object count: 0";
            // 
            // OBJExportDialog
            // 
            this.ClientSize = new System.Drawing.Size(423, 246);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnExportPath);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtExportPath);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnExport);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "OBJExportDialog";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion


        #region UI_Events
        /// <summary>
        /// User clicked on cancel button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// User clicked on default file browse button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExportPath_Click(object sender, System.EventArgs e)
        {
            SaveFileDialog diag = new SaveFileDialog();
            diag.Filter = "Wavefront OBJ | *.obj";
            // CheckPathExists makes the dialog refuse a folder that does not exist, and the file
            // name is only a suggested default.
            diag.CheckPathExists = true;
            diag.FileName = "EditorExport.obj";

            // Only an OK result writes the path. Setting Text raises TextChanged, which enables
            // the Export button.
            if (diag.ShowDialog() == DialogResult.OK)
                txtExportPath.Text = diag.FileName;
        }

        /// <summary>
        /// File path is changed, so update export button's state.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtExportPath_TextChanged(object sender, System.EventArgs e)
        {
            // Any non-empty text enables export, even spaces alone. No check on the path is made
            // here.
            if (txtExportPath.Text != String.Empty)
                btnExport.Enabled = true;
            else
                btnExport.Enabled = false;
        }
        #endregion
    } //OBJExportDialog
}
