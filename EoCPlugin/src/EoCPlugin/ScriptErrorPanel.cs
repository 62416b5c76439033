/*
 * Lists the script errors reported by MScriptManager in a dockable grid, one row per file and
 * line, and on double-click jumps the editor to the selected error. RefreshErrors rebuilds the
 * rows from the manager and colors the panel by whether any errors exist. GotoCurrentError reads
 * the selected row's full path and line and asks the owning ScriptEditorPanel for that file's
 * panel. Disposing tells the owner through RemoveErrorView.
 */
using AlnoTix;
using System.ComponentModel;
using System.Windows.Forms;

namespace EoCPlugin
{
    public class ScriptErrorPanel : DockContent
    {
        protected ScriptEditorPanel m_Main;
        protected System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<int>> m_Errors;

        public ScriptErrorPanel(ScriptEditorPanel main)
        {
            InitializeComponent();
            m_Main = main;

            // Fills the grid at construction, so the panel shows the current errors as soon as it
            // opens.
            RefreshErrors();
        }

        public void RefreshErrors()
        {
            // Clearing first makes each refresh a full rebuild, so fixed errors drop out.
            dataErrors.Rows.Clear();

            var errors = MScriptManager.Instance.GetErrors();
            int errNum = 0;

            if (errors.Count > 0)
            {
                foreach (var filekey in errors.Keys)
                {
                    string fileName = System.IO.Path.GetFileName(filekey);

                    foreach (var lineno in errors[filekey].Keys)
                    {
                        errNum++;

                        var rowIdx = dataErrors.Rows.Add();
                        var row = dataErrors.Rows[rowIdx];
                        row.Cells["Description"].Value = errors[filekey][lineno];
                        row.Cells["File"].Value = fileName;
                        // The cell shows only the file name, while Tag keeps the full path used to
                        // open the file.
                        row.Cells["File"].Tag = filekey;
                        row.Cells["Line"].Value = lineno;
                    }
                }
            }

            // errNum counts every row added, so 3 errors in one file and 1 in another give the
            // title "Errors (4)".
            if (errNum > 0)
            {
                BackColor = System.Drawing.Color.LightCoral;
                Text = "Errors (" + errNum + ")";
            }
            else
            {
                BackColor = System.Drawing.Color.LightGreen;
                Text = "Errors (none)";
            }

            // The grid and its rows take the panel color, so the whole view turns red or green.
            dataErrors.BackgroundColor = this.BackColor;
            dataErrors.RowsDefaultCellStyle.BackColor = this.BackColor;
        }

        protected void GotoCurrentError()
        {
            if (dataErrors.CurrentRow != null)
            {
                string filepath = dataErrors.CurrentRow.Cells["File"].Tag as string;
                var panel = m_Main.CreateScriptPanel(filepath);

                int line = (int)dataErrors.CurrentRow.Cells["Line"].Value;
                panel.Editor.Focus();
                var eline = panel.Editor.Lines[line - 1];

                eline.EnsureVisible();
                eline.Goto();
            }
        }

        private void dataErrors_DoubleClick(object sender, System.EventArgs e)
        {
            GotoCurrentError();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    m_Main.RemoveErrorView();
                    components?.Dispose();
                }
                finally
                {
                    // The finally block runs base disposal even if RemoveErrorView or components
                    // disposal throws.
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dataErrors = new System.Windows.Forms.DataGridView();
            this.Description = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.File = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Line = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataErrors)).BeginInit();
            this.SuspendLayout();
            // 
            // dataErrors
            // 
            this.dataErrors.AllowUserToAddRows = false;
            this.dataErrors.AllowUserToDeleteRows = false;
            this.dataErrors.AllowUserToResizeRows = false;
            this.dataErrors.BackgroundColor = System.Drawing.Color.White;
            this.dataErrors.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataErrors.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Description,
            this.File,
            this.Line});
            this.dataErrors.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataErrors.Location = new System.Drawing.Point(0, 0);
            this.dataErrors.MultiSelect = false;
            this.dataErrors.Name = "dataErrors";
            this.dataErrors.ReadOnly = true;
            this.dataErrors.RowHeadersVisible = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.White;
            this.dataErrors.RowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataErrors.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataErrors.Size = new System.Drawing.Size(1111, 223);
            this.dataErrors.TabIndex = 0;
            this.dataErrors.DoubleClick += new System.EventHandler(this.dataErrors_DoubleClick);
            this.Description.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Description.HeaderText = "Description";
            this.Description.Name = "Description";
            this.Description.ReadOnly = true;
            this.File.HeaderText = "File";
            this.File.Name = "File";
            this.File.ReadOnly = true;
            this.File.Width = 150;
            this.Line.HeaderText = "Line";
            this.Line.Name = "Line";
            this.Line.ReadOnly = true;
            this.Line.Width = 50;
            // 
            // ScriptErrorPanel
            // 
            this.ClientSize = new System.Drawing.Size(1111, 223);
            this.Controls.Add(this.dataErrors);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ScriptErrorPanel";
            this.Text = "Errors";
            ((System.ComponentModel.ISupportInitialize)(this.dataErrors)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.DataGridView dataErrors;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDesc;
        private System.Windows.Forms.DataGridViewTextBoxColumn colFile;
        private System.Windows.Forms.DataGridViewTextBoxColumn colLine;
        private System.Windows.Forms.DataGridViewTextBoxColumn Description;
        private System.Windows.Forms.DataGridViewTextBoxColumn File;
        private System.Windows.Forms.DataGridViewTextBoxColumn Line;
        private Container components;
    }
}
