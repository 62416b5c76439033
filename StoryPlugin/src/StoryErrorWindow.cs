/*
 * Shows script errors and warnings in a dockable window as rows in a details-view list, one row
 * per StoryError. AddError may be called from any thread and reposts itself onto the UI thread
 * before adding a row. Each row keeps its StoryError, so a double-click can open or focus the
 * matching script in the editor backend.
 */
using System.Windows.Forms;

namespace StoryPlugin
{
    public class StoryErrorWindow : AlnoTix.DockContent
    {
        private System.Windows.Forms.ListView lvErrorList;
        private System.Windows.Forms.ColumnHeader chLine;
        private System.Windows.Forms.ColumnHeader chMessage;
        private System.Windows.Forms.ColumnHeader chScriptFile;
        private System.Windows.Forms.ColumnHeader chIcon;
        private System.Windows.Forms.ImageList ilImages;
        private System.ComponentModel.IContainer components;

        public StoryErrorWindow()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StoryErrorWindow));
            this.lvErrorList = new System.Windows.Forms.ListView();
            this.chLine = new System.Windows.Forms.ColumnHeader();
            this.chMessage = new System.Windows.Forms.ColumnHeader();
            this.chScriptFile = new System.Windows.Forms.ColumnHeader();
            this.ilImages = new System.Windows.Forms.ImageList(this.components);
            this.chIcon = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // lvErrorList
            // 
            this.lvErrorList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chIcon,
            this.chLine,
            this.chMessage,
            this.chScriptFile});
            this.lvErrorList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvErrorList.FullRowSelect = true;
            this.lvErrorList.GridLines = true;
            this.lvErrorList.Location = new System.Drawing.Point(0, 0);
            this.lvErrorList.Name = "lvErrorList";
            this.lvErrorList.Size = new System.Drawing.Size(927, 232);
            this.lvErrorList.TabIndex = 0;
            this.lvErrorList.UseCompatibleStateImageBehavior = false;
            this.lvErrorList.View = System.Windows.Forms.View.Details;
            this.lvErrorList.SmallImageList = this.ilImages;
            this.lvErrorList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OnLvErrorListDoubleClick);
            // 
            // chLine
            // 
            this.chLine.Text = "Line";
            this.chLine.Width = 50;
            // 
            // chMessage
            // 
            this.chMessage.Text = "Message";
            this.chMessage.Width = 500;
            // 
            // chScriptFile
            // 
            this.chScriptFile.Text = "Script File";
            this.chScriptFile.Width = 150;
            // 
            // ilImages
            // 
            this.ilImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilImages.ImageStream")));
            this.ilImages.TransparentColor = System.Drawing.Color.Transparent;
            this.ilImages.Images.SetKeyName(0, "Error");
            this.ilImages.Images.SetKeyName(1, "Warning");
            // 
            // chIcon
            // 
            this.chIcon.Text = "";
            this.chIcon.Width = 25;
            // 
            // StoryErrorWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(927, 232);
            this.Controls.Add(this.lvErrorList);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "StoryErrorWindow";
            this.Text = "Errors";
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Matches AddError's signature so the call can be queued on the UI thread.
        /// </summary>
        private delegate void AddErrorCallback(StoryError error);

        public void AddError(StoryError error)
        {
            if (this.lvErrorList.InvokeRequired)
            {
                AddErrorCallback d = new AddErrorCallback(AddError);
                object[] args = new object[] { error };
                // BeginInvoke queues the call without waiting; when it runs on the UI thread,
                // InvokeRequired is false and the else branch adds the row.
                base.BeginInvoke(d, args);
            }
            else
            {
                ListViewItem item = new ListViewItem();
                // The Tag holds the error so the double-click handler can recover it from the row.
                item.Tag = error;
                // Indexes follow the image list keys set in InitializeComponent: 0 is "Error" and
                // 1 is "Warning".
                int imageIndex = error.IsWarning ? 1 : 0;
                item.ImageIndex = imageIndex;
                int lineNumber = error.LineNumberInErrorFile;
                // The item's own text stays empty under the icon column, so the subitems fill
                // Line, Message and Script File in column order.
                item.SubItems.Add(lineNumber.ToString());
                item.SubItems.Add(error.ErrorMessage);
                item.SubItems.Add(error.ScriptFile);
                item.UseItemStyleForSubItems = true;
                this.lvErrorList.Items.Add(item);
            }
        }

        public void ClearErrors()
        {
            this.lvErrorList.Items.Clear();
        }

        private void OnLvErrorListDoubleClick(object sender, MouseEventArgs e)
        {
            // Null when the click lands outside any row.
            ListViewItem item = this.lvErrorList.GetItemAt(e.X, e.Y);
            if (item != null)
            {
                StoryError error = item.Tag as StoryError;
                if (error != null)
                {
                    StoryEditorBackend backend = StoryEditorBackend.Instance;
                    // When no script item has this name, the double-click does nothing.
                    StoryEditorScriptItem scriptItem = backend.GetScriptItemByName(error.ScriptFile);
                    if (scriptItem != null)
                    {
                        backend.TextEditor.CreateOrFocusTabFromScriptItem(scriptItem, error);
                    }
                }
            }
        }
    }
}
