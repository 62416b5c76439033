/*
 * Editing panel for one string key file shown in a grid. LoadFile opens the file with an
 * MObjectVisitor and passes it to OnVisit; SaveFile passes a fresh visitor to OnVisit and then
 * writes it to the same path. The Dirty property ties editing to saving: setting it true marks the
 * title with an asterisk and registers a save task with the shared save service, and setting it
 * false removes both. The save task only calls back into SaveFile. Grid handlers edit text in
 * column 2, speakers in column 3 and a stub flag in column 5, and closing a dirty panel asks
 * whether to save, discard or stay open.
 */
using System;
using System.IO;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using AlnoTix;


namespace DortaLor
{
    /// <summary>
    /// Save task that exists only while its panel is dirty; running it saves that panel's file.
    /// </summary>
    public class TranslatedStringKeyPanelSaveTask : SaveTask
    {
        private TranslatedStringKeyPanel m_Owner;

        public TranslatedStringKeyPanelSaveTask(TranslatedStringKeyPanel owner)
            : base("TranslatedStringKey")
        {
            m_Owner = owner;
        }

        /// <summary>
        /// Returns the SaveFile result, marshalled as a one-byte bool; false means the file could
        /// not be created or opened for writing.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        override protected bool Execute()
        {
            return m_Owner.SaveFile();
        }
    }

    public partial class TranslatedStringKeyPanel : DockContent
    {
        private TranslatedStringKeyPanelSaveTask m_SaveTask = null;
        private bool m_Loading = false;
        
	    private System.Windows.Forms.DataGridView dataGridView1;
        private System.Data.DataTable m_Table = null;
        private System.Data.DataTable m_OriginalTable = null;
        private System.Windows.Forms.BindingSource m_Binding = null;
        unsafe private ls.ahk* m_StringKeyMap = null;

        private String m_FilePath;
        private String m_FileName;

        private TranslatedStringKeyEditorForm m_Main;
        private ContextMenuStrip cmsContextMenu;
        private ToolStripMenuItem tsmiStub;

        private DataGridViewRowCancelEventHandler RowDeleteHandler;

        private bool m_Dirty = false;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Panel-local copy buffer for the speaker column. Ctrl+C and Ctrl+V in that column use it
        /// instead of the system clipboard, and a paste does nothing until a copy has happened.
        /// </summary>
        private string m_ClipBoard;

		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.cmsContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiStub = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.cmsContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.ContextMenuStrip = this.cmsContextMenu;
            this.dataGridView1.Location = new System.Drawing.Point(0, 0);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.Size = new System.Drawing.Size(863, 330);
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnDataGridView1CellDoubleClick);
            this.dataGridView1.CellContentDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnDataGridView1CellContentDoubleClick);
            this.dataGridView1.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.OnDataGridViewCellFormatting);
            this.dataGridView1.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.OnDataGridView1DataError);
            this.dataGridView1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnDataGridView1KeyDown);
            this.dataGridView1.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellContentClick);
            // 
            // cmsContextMenu
            // 
            this.cmsContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiStub});
            this.cmsContextMenu.Name = "cmsContextMenu";
            this.cmsContextMenu.Size = new System.Drawing.Size(99, 26);
            this.cmsContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.OnTsmiStubOpening);
            // 
            // tsmiStub
            // 
            this.tsmiStub.Name = "tsmiStub";
            this.tsmiStub.Size = new System.Drawing.Size(98, 22);
            this.tsmiStub.Text = "Stub";
            this.tsmiStub.Click += new System.EventHandler(this.OnTsmiStubClicked);
            // 
            // TranslatedStringKeyPanel
            // 
            this.ClientSize = new System.Drawing.Size(863, 330);
            this.Controls.Add(this.dataGridView1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "TranslatedStringKeyPanel";
            this.VisibleChanged += new System.EventHandler(this.onVisibleChanged);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnTranslatedStringKeyPanelKeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.cmsContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }


        #region Public functions

        /// <summary>
        /// Makes the first cell of the given row current; an index at or past the row count is
        /// ignored.
        /// </summary>
        public void SelectRow(int index)
        {
            DataGridViewRowCollection rows = dataGridView1.Rows;

            if (index < rows.Count)
            {
                dataGridView1.CurrentCell = dataGridView1.Rows[index].Cells[0];
            }
        }

        public DataTable GetTable()
        {
            return m_Table;
        }

        /// <summary>
        /// Writes only when Dirty, so a clean panel returns true without touching disk. A missing
        /// folder is created. A new file is created empty and closed before FileAccess opens it,
        /// while an existing file must be opened for writing; Read or None rights post a warning
        /// and return false. A creation failure posts the exception and also returns false. On
        /// success the visitor is saved, and Dirty is cleared, which also removes the save task.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
		public bool SaveFile()
		{
			if(Dirty)
			{
				if(!Directory.Exists(Path.GetDirectoryName(m_FilePath)))
				{
					Directory.CreateDirectory(Path.GetDirectoryName(m_FilePath));
				}

				MessageService messageService = (MessageService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(MessageService));

				if(!File.Exists(m_FilePath))
				{
					try
					{
						//Create a new file
						File.Create(m_FilePath).Close();//Close file so after save we can open it 
						AlnoTix.FileAccess fileAccess = AlnoTix.FileAccess.Instance;
						fileAccess.OpenFile(m_FilePath, true);//Mark for add if SowerServer used.
					}
					catch(Exception ex)
					{
						messageService.PostErrorMessage(String.Format("Failed to create file: {0}. - Exception was: {1}", m_FilePath, ex.ToString()));
						return false;
					}
				}
				else
				{
					AlnoTix.FileAccess fileAccess = AlnoTix.FileAccess.Instance;

					//Check out the file
					EFileRights rights = fileAccess.OpenFile(m_FilePath, true);
					if(rights == EFileRights.Read)
					{
					    messageService.PostWarningMessage(String.Format("Saving file Failed: {0} can't check out and onlyFlag is on!", m_FilePath));
						return false;
					}
					else if(rights == EFileRights.None)
					{
						messageService.PostWarningMessage(String.Format("Saving file Failed: {0}!", m_FilePath));
						return false;
					}				
				}			

				MObjectVisitor file = new MObjectVisitor();

				
				// LoadFile makes the same OnVisit call after a read; here it runs on an empty
				// visitor before Save.
				OnVisit(file);

				file.Save(m_FilePath);
				file.Dispose();
				Dirty = false;
			}
			
			return true;

		}

        /// <summary>
        /// Records the path and sets the title to the file name before reading, so the title is set
        /// even when the read fails. Text is set directly, not through Dirty, so no save task is
        /// touched. A failed Load posts an error and disposes the visitor. A successful one passes
        /// the visitor to OnVisit and disposes it afterward.
        /// </summary>
        unsafe public void LoadFile(String path)
        {
            m_Loading = true;
            m_FilePath = path;
            m_FileName = Path.GetFileName(path);
            Text = m_FileName;

            MObjectVisitor file = new MObjectVisitor();
            MessageService messageService = (MessageService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(MessageService));
			
			if(!file.Load(path))
			{
				String error;
				error = String.Format("An error has occurred when trying to read the file: {0}", path);
				messageService.PostErrorMessage(error);
				file.Dispose();
			}
			else
			{
                OnVisit(file);
                file.Dispose();

                m_Loading = false;
            }
        }


        /// <summary>
        /// A clean panel whose file still exists rereads it from disk. Otherwise, with unsaved
        /// edits or with the file gone, the edits go through SetEditedDataToManager and the panel
        /// is marked dirty, which registers a save task. m_Loading is cleared at the end on both
        /// paths.
        /// </summary>
        unsafe public void ReloadFile()
        {
            m_Loading = true;

            //If the file is modified outside we need to reload it
            if (File.Exists(m_FilePath) && !Dirty)
            {
                LoadFile(m_FilePath);
            }
            else
            {
                SetEditedDataToManager();
                Dirty = true;
            }

            m_Loading = false;
        }

        /// <summary>
        /// Each parsed line with at least two fields and a non-empty first field updates or adds
        /// the row whose key is that first field; Rows.Find looks the key up by the table's primary
        /// key. Fields map in order to Key, Content, Speaker and ExtraData, and fields a line lacks
        /// leave existing values alone. Example: "a,Hello" on an existing key a replaces only
        /// Content, while "b,Hi,Bob" adds a row with Speaker Bob. Shorter lines are skipped, and a
        /// key repeated later in the file overwrites the earlier values.
        /// </summary>
        public void ImportFromCSV(string path)
        {
            List<List<string>> list = MTools.ParseCSV(path);
            foreach (List<string> col in list)
            {
                if (col.Count >= 2 && !String.IsNullOrEmpty(col[0]))
                {
                    DataRow row;
                    bool add = false;

                    //Find row if it exists
                    row = m_Table.Rows.Find(col[0]);

                    if (null == row)
                    {
                        add = true;
                        row = m_Table.NewRow();
                        row["Key"] = col[0];
                    }

                    //Set Row Text
                    if(col.Count >= 2)
                        row["Content"] = col[1];

                    //Set Speaker
                    if (col.Count >= 3)
                        row["Speaker"] = col[2];

                    //Set extra data
                    if (col.Count >= 4)
                        row["ExtraData"] = col[3];
                    

                    //Add row if new
                    if(add)
                        m_Table.Rows.Add(row);
                }
            }
        }

		/// <summary>
		/// Makes this the main form's current panel whenever it becomes visible; hiding it does
		/// nothing.
		/// </summary>
		public void onVisibleChanged(Object sender, EventArgs e)
        {
            if (this.Visible)
                m_Main.SetCurrentPanel(this);
			
        }

        /// <summary>
        /// Yes saves, and a failed save keeps the panel open. No discards the edits and restores the
        /// original data to the manager. Cancel keeps the panel open. A clean panel closes without
        /// asking.
        /// </summary>
        public void OnClosing(Object sender, CancelEventArgs e)
        {
            if (Dirty)
            {
                String msg = "Do you want to save the changes to this file?";

                DialogResult result = (MessageBox.Show(msg, "Deleting TranslatedStringKeys", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question));

                if (result == DialogResult.Yes)
                {
                    if (!SaveFile())
                        e.Cancel = true;
                }
                else if (result == DialogResult.No)
                {
                    // Dirty is cleared before the original data is restored, so the save task is
                    // removed and the close goes ahead.
                    Dirty = false;
                    SetOriginalDataToManager();
                }
                else if (result == DialogResult.Cancel)
                {
                    e.Cancel = true;
                }
            }

        }
        
        #endregion


        #region Private functions

        /// <summary>
        /// Setting true appends an asterisk to the file name and registers the save task; setting
        /// false shows the plain name and unregisters it. Setting the same value twice is harmless,
        /// because AddSaveTask and RemoveSaveTask both check m_SaveTask.
        /// </summary>
        public bool Dirty
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_Dirty;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_Dirty = value;

                if (value)
                {
                    Text = "" + m_FileName + "*";
                    AddSaveTask();
                }
                else
                {
                    Text = "" + m_FileName;
                    RemoveSaveTask();
                }
            }
        }

        /// <summary>
        /// A click on content in column 0 opens the edit dialog on the text in column 2 and the
        /// speakers in column 3. The speaker cell is written back whatever way the dialog closes,
        /// but the text only when it is non-empty, with line breaks stored as &lt;br&gt;. Example:
        /// "Hi", a newline, then "there" is stored as "Hi&lt;br&gt;there". When the edited row is
        /// the grid's last row, AcceptChanges is called on the whole table.
        /// </summary>
        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 0 && e.RowIndex >= 0)
            {

                TranslatedStringKeyEditDialog editDialog = new TranslatedStringKeyEditDialog();

                DataGridViewCell cell1 = (dataGridView1.Rows[e.RowIndex].Cells[2]);


                if (cell1 != null)
                {
                    if (null != cell1.Value)
                    {
                        int rowCount;
                        string text = cell1.Value.ToString();
                        editDialog.SetText(text);

                        TranslatedStringKeyPlugin plugin = (null != (ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PluginService)) as PluginService)) ? (((PluginService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PluginService))).GetPlugin(typeof(TranslatedStringKeyPlugin)) as TranslatedStringKeyPlugin) : null;

                        DataGridViewCell cellSpeakers = (dataGridView1.Rows[e.RowIndex].Cells[3]);

                        editDialog.SetSpeakers(plugin.GetSpeakerList(), cellSpeakers.Value.ToString());

                        editDialog.ShowDialog();

                        string edited = editDialog.GetText();
                        cellSpeakers.Value = editDialog.GetSpeakers();

                        if (edited != null && edited.Length > 0)
                        {
                            cell1.Value = edited.Replace(Environment.NewLine, "<br>");
                            rowCount = dataGridView1.RowCount;

                            if (e.RowIndex == rowCount - 1 && edited.Length > 0)
                            {
                                m_Table.AcceptChanges();
                            }
                        }


                    }
                }
            }
        }

        /// <summary>
        /// Colors a row from its column 5 value: a boolean true paints it light sky blue, and
        /// anything else (false, null or a non-boolean) paints it white. It runs for every
        /// formatted cell, so the row color is set again on each repaint.
        /// </summary>
        private void OnDataGridViewCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {

            bool Stub = true;
            

            //Change row Colors
            int rowIndex = e.RowIndex;
            if (rowIndex >= 0)
            {
                //Get Row
                DataGridViewRow row = dataGridView1.Rows[rowIndex];


                if(null != row.Cells[5] && null != row.Cells[5].Value && row.Cells[5].Value.GetType() == typeof(System.Boolean) && ((bool)row.Cells[5].Value) == Stub)
                {
                    Color color = Color.LightSkyBlue;
                    row.DefaultCellStyle.BackColor = color;

                }
                else
                {
                    Color color = Color.White;
                    row.DefaultCellStyle.BackColor = color;
                }               

            }
        }

        /// <summary>
        /// Flips the stub flag in the cell that the Opening handler stored in Tag. Checked shows
        /// the value before the click, so unchecked sets true and checked sets false.
        /// </summary>
        private void OnTsmiStubClicked(object sender, EventArgs e)
        {
            DataGridViewCell stubCell = (tsmiStub.Tag as DataGridViewCell);

            if (null != stubCell && null != stubCell.Value && stubCell.Value.GetType() == typeof(System.Boolean))
            {
                if (tsmiStub.Checked == false)
                    stubCell.Value = true;
                else
                    stubCell.Value = false;
            }
        }

        /// <summary>
        /// The menu opens only when the mouse is over some part of the grid, a cell is current, and
        /// column 5 of the current cell's row holds a boolean. The check mark then mirrors that
        /// boolean and the cell is stored in Tag for the click handler; every other case cancels
        /// the menu. The row used is the current cell's row, not the row under the mouse.
        /// </summary>
        private void OnTsmiStubOpening(object sender, CancelEventArgs e)
        {
            bool Stub = true;

            DataGridViewCell focusCell = dataGridView1.CurrentCell;
            DataGridView.HitTestInfo hitCell;

            Point mousePointPos = Control.MousePosition;
            Point mousePoint = dataGridView1.PointToClient(mousePointPos);
            hitCell = dataGridView1.HitTest(mousePoint.X, mousePoint.Y);

            if (null != focusCell && hitCell != DataGridView.HitTestInfo.Nowhere)
            {
                DataGridViewCell stubCell = dataGridView1.Rows[focusCell.RowIndex].Cells[5];

                if (null != stubCell)
                {
                    if (null != stubCell.Value && stubCell.Value.GetType() == typeof(System.Boolean) && ((bool)stubCell.Value) == Stub)
                    {
                        tsmiStub.Checked = true;
                        tsmiStub.Tag = stubCell;
                    }
                    else if (null != stubCell.Value && stubCell.Value.GetType() == typeof(System.Boolean) && ((bool)stubCell.Value) == false)
                    {
                        tsmiStub.Checked = false;
                        tsmiStub.Tag = stubCell;
                    }
                    else
                    {
                        e.Cancel = true;
                    }
                }
                else
                {
                    e.Cancel = true;
                }
            }
            else
            {
                e.Cancel = true;
            }
        }

        private void OnDataGridView1DataError(object sender, DataGridViewDataErrorEventArgs error)
        {
            // Stops the grid from throwing for data errors it reports.
            error.ThrowException = false;
        }

        /// <summary>
        /// Creates and registers a task only when none exists, so repeated Dirty = true leaves one
        /// task. Without a save service the task is still kept.
        /// </summary>
        private void AddSaveTask()
        {
            if (null == m_SaveTask)
            {
                m_SaveTask = new TranslatedStringKeyPanelSaveTask(this);
                m_SaveTask.Info = "TranslatedStringKey File: " + m_FileName;
                SaveService saveService = (SaveService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(SaveService));
                if (null != saveService)
                {
                    saveService.AddSaveTask(m_SaveTask);
                }
            }
        }

        /// <summary>
        /// m_SaveTask is cleared even when no save service is found, so the next AddSaveTask builds
        /// a new task.
        /// </summary>
        private void RemoveSaveTask()
        {
            if (null != m_SaveTask)
            {
                SaveService saveService = (SaveService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(SaveService));
                if (null != saveService)
                {
                    saveService.RemoveSaveTask(m_SaveTask);
                }
                m_SaveTask = null;
            }
        }

        /// <summary>
        /// A double click in column 3 opens the speaker picker with all of the plugin's speakers,
        /// and with the cell text parsed as the current selection; a null value starts with an
        /// empty selection. Only OK writes the chosen list's text back to the cell.
        /// </summary>
        private void OnDataGridView1CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 3 && e.RowIndex >= 0)
            {
                DataGridViewCell cell = (dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex]);
                if (null != cell)
                {
                    String speakersText = (null != cell.Value) ? cell.Value.ToString() : String.Empty;

                    //Show SpeakerList Editor
                    TranslatedStringKeyPlugin plugin = (null != (ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PluginService)) as PluginService)) ? (((PluginService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PluginService))).GetPlugin(typeof(TranslatedStringKeyPlugin)) as TranslatedStringKeyPlugin) : null;
                    SpeakerListEditorDialog form = new SpeakerListEditorDialog();
                    MSpeakerList CurrentSpeakersList = new MSpeakerList(speakersText);
                    form.SetData("Speakers", new MSpeakerList(plugin.GetSpeakerList()), CurrentSpeakersList);
                    form.StartPosition = FormStartPosition.CenterParent;
                    if (form.ShowDialog(this) == DialogResult.OK)
                    {
                        cell.Value = form.GetData().ToString();
                    }
                }
            }
        }

        private void OnDataGridView1CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A double click anywhere in a cell takes the same path as one on its content, so the
            // column 3 check covers both.
            OnDataGridView1CellContentDoubleClick(sender, e);
        }

        private void OnTranslatedStringKeyPanelKeyDown(object sender, KeyEventArgs e)
        {
            // Copy and paste act only when exactly one cell is selected and it is in column 3.
            // Modifiers must equal Control alone, so Ctrl+Shift+C does not match.
            if (dataGridView1.SelectedCells.Count == 1 && dataGridView1.SelectedCells[0].ColumnIndex == 3)
            {
                if (e.KeyCode == Keys.C && e.Modifiers == Keys.Control)
                {
                    m_ClipBoard = dataGridView1.SelectedCells[0].Value.ToString();
                }
                else if (e.KeyCode == Keys.V && e.Modifiers == Keys.Control && m_ClipBoard != null)
                {
                    dataGridView1.SelectedCells[0].Value = m_ClipBoard;
                }
            }

        }

        private void OnDataGridView1KeyDown(object sender, KeyEventArgs e)
        {
            // Gives grid key presses the same copy and paste handling as the panel's own KeyDown.
            OnTranslatedStringKeyPanelKeyDown(sender, e);
        }

        #endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// ReleaseResources runs only on explicit disposal, not on the finalizer path.
				ReleaseResources();
			}
			base.Dispose( disposing );
		}
    }
}
