namespace VCPlugin
{
    public class SubmitForm : System.Windows.Forms.UserControl
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码
        /// <summary> 
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.m_DataGrid = new System.Windows.Forms.DataGridView();
            this.m_FileNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_OperationColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_SubmitColomn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.m_DataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // m_DataGrid
            // 
            this.m_DataGrid.AllowUserToAddRows = false;
            this.m_DataGrid.AllowUserToDeleteRows = false;
            this.m_DataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_DataGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_FileNameColumn,
            this.m_OperationColumn,
            this.m_SubmitColomn});
            this.m_DataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_DataGrid.Location = new System.Drawing.Point(0, 0);
            this.m_DataGrid.Name = "m_DataGrid";
            this.m_DataGrid.Size = new System.Drawing.Size(525, 328);
            this.m_DataGrid.TabIndex = 0;
            // 
            // m_FileNameColumn
            // 
            this.m_FileNameColumn.HeaderText = "File Name";
            this.m_FileNameColumn.Name = "m_FileNameColumn";
            // 
            // m_OperationColumn
            // 
            this.m_OperationColumn.HeaderText = "Operation";
            this.m_OperationColumn.Name = "m_OperationColumn";
            // 
            // m_SubmitColomn
            // 
            this.m_SubmitColomn.HeaderText = "Submit";
            this.m_SubmitColomn.Name = "m_SubmitColomn";
            // 
            // SubmitForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_DataGrid);
            this.Name = "SubmitForm";
            this.Size = new System.Drawing.Size(525, 328);
            ((System.ComponentModel.ISupportInitialize)(this.m_DataGrid)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        public SubmitForm()
        {
            InitializeComponent();
        }
        private System.Windows.Forms.DataGridView m_DataGrid;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_FileNameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_OperationColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn m_SubmitColomn;
    }
}
