/*
 * Provides a Windows Forms editor window for one texture atlas, made of an lsx file and a texture
 * held both as a native atlas pointer and as a FreeImage bitmap. Menu items, toolbar buttons and
 * keyboard shortcuts route into the same few operations: new, open, save, add, delete, replace and
 * move entries. A small set of shared flags (loaded, dirty, read-only) and the lsx path decide the
 * caption, which commands are enabled, and whether closing asks to save first. Each form also
 * keeps a Move Entries drop-down listing other open atlases by file name. OnAtlasOpened and
 * OnAtlasClosed keep that list current, and a click is resolved through the plugin's list of open
 * editor dialogs. The preview is rebuilt from the FreeImage texture whenever a view option
 * changes.
 */
namespace DortaLor
{
    using FreeImageAPI;
    using AlnoTix;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    public partial class TextureAtlasEditorForm : Form
    {
        /// <summary>
        /// Backing delegate for the OnAtlasLoaded event, combined and removed under the instance
        /// lock in the custom accessors and read by raise_OnAtlasLoaded.
        /// </summary>
        private AtlasLoadedEventHandler m_OnAtlasLoaded;
        /// <summary>
        /// Backing delegate for OnAtlasUnloaded, handled the same way as m_OnAtlasLoaded.
        /// </summary>
        private AtlasUnloadedEventHandler m_OnAtlasUnloaded;
        private EntryPanel m_EntryPanel;
        /// <summary>
        /// Unsaved-changes flag, read by UpdateCaption, UpdateToolStrip and the closing prompt.
        /// </summary>
        private bool m_TextureAtlasDirty;
        /// <summary>
        /// While false, both UpdatePreview overloads do nothing, and UpdateToolStrip disables every
        /// edit command and Save.
        /// </summary>
        private bool m_TextureAtlasLoaded;
        /// <summary>
        /// Raw pointer to the native atlas data, which is not tracked by the garbage collector.
        /// </summary>
        private unsafe ls.TextureAtlas* m_TextureAtlas;
        private FIBITMAP m_TextureAtlasTexture;
        private FREE_IMAGE_FORMAT m_TextureAtlasTextureFormat;
        private string m_LsxFilePath;
        private string m_DdsFilePath;
        private string m_WorkingDir;
        private string m_TempFilePath;
        /// <summary>
        /// Chooses the lsx and texture folders used by the folder properties. Left unassigned, it
        /// is TATSU, because that member has the value 0.
        /// </summary>
        private EDITOR_TYPE m_EditorType;
        private TextureAtlasPreviewPanel m_PreviewPanel;
        /// <summary>
        /// Set only in UpdatePreview(Bitmap), from the bounds of the bitmap shown in the preview.
        /// </summary>
        private SizeF m_TextureSize;
        /// <summary>
        /// Set in KeyDown whenever Ctrl is part of the key event, and cleared only in KeyUp for the
        /// Ctrl key itself.
        /// </summary>
        private bool m_ControlKeyDown;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem newToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem openToolStripMenuItem;
        private ToolStripMenuItem saveToolStripMenuItem;
        private ToolStrip toolStrip1;
        private ToolStripMenuItem editToolStripMenuItem;
        private ToolStripMenuItem addEntryToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton btnAddEntries;
        private ToolStripButton btnDeleteEntries;
        private ToolStripMenuItem deleteEntriesToolStripMenuItem;
        private ToolStripMenuItem viewToolStripMenuItem;
        private ToolStripMenuItem showGridToolStripMenuItem;
        private ToolStripMenuItem backgroundToolStripMenuItem;
        private ToolStripMenuItem replaceEntryToolStripMenuItem;
        private ToolStripButton btnReplace;
        /// <summary>
        /// When true, UpdateToolStrip disables all edit commands even with an atlas loaded, and
        /// UpdateCaption shows the read-only prefix.
        /// </summary>
        private bool m_ReadOnly;
        private ToolStripButton btnNew;
        private ToolStripMenuItem tsmiMoveEntries;
        private Container components;
        private ToolStripButton btnOpen;
        private ToolStripButton btnSave;
        private SplitContainer splitContainer;

        /// <summary>
        /// Backslashes are turned into forward slashes so the folder paths below can be joined with
        /// '/'. The result assumes GameDataPath already ends with a separator.
        /// </summary>
        public string DataFolderPath =>
            ToolFramework.Instance.GameDataPath.Replace('\\', '/');

        /// <summary>
        /// TATSU and GLASSES use different GUI folders for the lsx file, and any other type falls
        /// back to Public/Main/.
        /// </summary>
        public string TextureAtlasEditorLsxFolderPath
        {
            // With GameDataPath "Data\" and type TATSU, this returns
            // "Data/Public/Main/Assets/GUI/". GLASSES gives "Data/Public/Main/GUI/", and UNKNOWN
            // skips the switch and returns "Data/Public/Main/".
            get
            {
                switch (this.m_EditorType)
                {
                    case EDITOR_TYPE.TATSU:
                        return this.DataFolderPath + "Public/Main/Assets/GUI/";

                    case EDITOR_TYPE.GLASSES:
                        return (this.DataFolderPath + "Public/Main/GUI/");
                }
                return (this.DataFolderPath + "Public/Main/");
            }
        }

        /// <summary>
        /// TATSU and GLASSES share the same icon texture folder, and any other type uses
        /// Public/Main/.
        /// </summary>
        public string TextureAtlasEditorDdsFolderPath
        {
            get
            {
                // GLASSES shares this folder with TATSU even though their lsx folders differ. For
                // example, GLASSES opens lsx files from Public/Main/GUI/ but uses textures from
                // Public/Main/Assets/Textures/Icons/.
                EDITOR_TYPE m_EditorType = this.m_EditorType;
                if ((m_EditorType == EDITOR_TYPE.TATSU) || (m_EditorType == EDITOR_TYPE.GLASSES))
                {
                    return (this.DataFolderPath + "Public/Main/Assets/Textures/Icons/");
                }
                return (this.DataFolderPath + "Public/Main/");
            }
        }

        /// <summary>
        /// Returns the full lsx path. OnMoveItemClicked compares only its file-name part against
        /// drop-down item texts, and OnAtlasOpened uses it to keep this form's own atlas out of the
        /// list.
        /// </summary>
        public string GetOpenTextureAtlas() => 
            this.m_LsxFilePath;

        private void OnAddEntryToolStripMenuItemClick(object sender, EventArgs e)
        {
            this.AddEntries();
        }

        private void OnBackgroundToolStripMenuItemClick(object sender, EventArgs e)
        {
            // The Checked state is flipped by hand because CheckOnClick is not set on this item in
            // InitializeComponent, so a click alone would leave the check mark unchanged.
            this.backgroundToolStripMenuItem.Checked = !this.backgroundToolStripMenuItem.Checked;
            this.m_PreviewPanel.ShowBackground(this.backgroundToolStripMenuItem.Checked);
            // The new setting reaches the panel even with no atlas loaded. UpdatePreview then
            // simply returns, so the setting applies at the next refresh.
            this.UpdatePreview();
        }

        private void OnBtnAddEntriesClick(object sender, EventArgs e)
        {
            this.AddEntries();
        }

        private void OnBtnDeleteEntriesClick(object sender, EventArgs e)
        {
            this.DeleteEntries(false);
        }

        private void OnBtnNewClick(object sender, EventArgs e)
        {
            this.NewTextureAtlas();
        }

        private void OnBtnOpenClick(object sender, EventArgs e)
        {
            this.OpenTextureAtlas();
        }

        private void OnBtnReplaceClick(object sender, EventArgs e)
        {
            this.ReplaceEntry();
        }

        private void OnBtnSaveClick(object sender, EventArgs e)
        {
            this.SaveTextureAtlas();
        }

        private void OnDeleteEntriesToolStripMenuItemClick(object sender, EventArgs e)
        {
            this.DeleteEntries(false);
        }

        private void OnExitToolStripMenuItemClick(object sender, EventArgs e)
        {
        }

        private void OnMoveItemClicked(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            if (item != null)
            {
                // The plugin and its dialogs are looked up on each click, so the search covers
                // whichever editor forms are open at that moment.
                TextureAtlasPlugin service = (TextureAtlasPlugin) ((PluginService) ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PluginService))).GetPlugin(typeof(TextureAtlasPlugin));
                if (service != null)
                {
                    foreach (TextureAtlasEditorForm form in service.GetDialogs())
                    {
                        // Open atlases are matched by file name alone, because the drop-down items
                        // hold only Path.GetFileName of each path. Two open atlases with the same
                        // name in different folders cannot be told apart, and the first match
                        // wins.
                        if (Path.GetFileName(form.GetOpenTextureAtlas()) == item.Text)
                        {
                            // The full path of the matching form's atlas is passed on, not the
                            // file name shown on the menu item.
                            this.MoveEntries(form.GetOpenTextureAtlas());
                            break;
                        }
                    }
                }
            }
        }

        private void OnNewToolStripMenuItemClick(object sender, EventArgs e)
        {
            this.NewTextureAtlas();
        }

        private void OnOpenToolStripMenuItemClick(object sender, EventArgs e)
        {
            this.OpenTextureAtlas();
        }

        private void OnReplaceEntryToolStripMenuItemClick(object sender, EventArgs e)
        {
            this.ReplaceEntry();
        }

        private void OnSaveToolStripMenuItemClick(object sender, EventArgs e)
        {
            this.SaveTextureAtlas();
        }

        private void OnShowGridToolStripMenuItemClick(object sender, EventArgs e)
        {
            this.showGridToolStripMenuItem.Checked = !this.showGridToolStripMenuItem.Checked;
            this.m_PreviewPanel.ShowGrid(this.showGridToolStripMenuItem.Checked);
            this.UpdatePreview();
        }

        /// <summary>
        /// Prompts only when the atlas has unsaved edits. Yes saves before closing (a save not done
        /// keeps the form open) and No discards,
        /// while Cancel or dismissing the box sets e.Cancel so the form stays open.
        /// </summary>
        private void OnTextureAtlasEditorFormFormClosing(object sender, FormClosingEventArgs e)
        {
            // A clean atlas closes without any prompt.
            if (this.m_TextureAtlasDirty)
            {
                DialogResult result = MessageBox.Show("All unsaved changes will be lost.\nDo you want to save the current atlas?", "Warning!", MessageBoxButtons.YesNoCancel);
                if (result == DialogResult.Yes)
                {
                    // A save that doesn't happen (its file not chosen) keeps the form open.
                    e.Cancel = !this.SaveTextureAtlas();
                }
                else if (result != DialogResult.No)
                {
                    // Any result other than Yes or No lands here, so closing the message box
                    // without choosing also keeps the form open.
                    e.Cancel = true;
                }
            }
        }

        private unsafe void OnTextureAtlasEditorFormKeyDown(object sender, KeyEventArgs e)
        {
            // These shortcuts work wherever focus is, because KeyPreview is set on the form.
            // Delete is handled without Ctrl, so it also fires while focus is in any child
            // control.
            if (e.Control && (e.KeyCode == Keys.S))
            {
                // The shortcut ignores whether the save happened, unlike the closing handler,
                // which uses the result to decide whether to cancel.
                this.SaveTextureAtlas();
            }
            else if (e.Control && (e.KeyCode == Keys.A))
            {
                this.AddEntries();
            }
            else if (e.Control && (e.KeyCode == Keys.O))
            {
                this.OpenTextureAtlas();
            }
            else if (e.KeyCode == Keys.Delete)
            {
                this.DeleteEntries(false);
            }
            // This is a separate check from the shortcuts above, so the Ctrl flag is set even when
            // Ctrl+S, Ctrl+A or Ctrl+O was also handled. It is cleared only in KeyUp for the Ctrl
            // key itself.
            if (e.Control || (e.KeyCode == Keys.ControlKey))
            {
                this.m_ControlKeyDown = true;
            }
        }

        private void OnTextureAtlasEditorFormKeyUp(object sender, KeyEventArgs e)
        {
            // Releasing any other key while Ctrl is still held leaves the flag set.
            if (e.KeyCode == Keys.ControlKey)
            {
                this.m_ControlKeyDown = false;
            }
        }

        /// <summary>
        /// This overload only asks for a file. The chosen path is handed to the overload that takes
        /// a file name.
        /// </summary>
        private void OpenTextureAtlas()
        {
            // The slashes are turned back into backslashes, the form OpenFileDialog expects for
            // InitialDirectory.
            OpenFileDialog dialog = new OpenFileDialog {
                InitialDirectory = this.TextureAtlasEditorLsxFolderPath.Replace("/", @"\"),
                Filter = "Selnotra Studios Xml | *.lsx",
                CheckFileExists = true,
                CheckPathExists = true
            };
            // CheckFileExists and CheckPathExists make the dialog return OK only for an existing
            // file, so the path passed on names a real lsx file. Cancel leaves the current atlas
            // untouched.
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                this.OpenTextureAtlas(dialog.FileName);
            }
        }

        public void OnAtlasClosed(string file)
        {
            if (!string.IsNullOrEmpty(file))
            {
                // RemoveByKey does nothing when no item has this name, so a close for the form's
                // own atlas, which was never listed, is harmless.
                this.tsmiMoveEntries.DropDownItems.RemoveByKey(Path.GetFileName(file));
            }
        }

        public void OnAtlasOpened(string file)
        {
            // A null or empty name, which may come from a form with no atlas open, adds nothing.
            if (!string.IsNullOrEmpty(file))
            {
                string fileName = Path.GetFileName(file);
                // The form's own atlas is never listed as a move target, so entries cannot be
                // moved onto the atlas they came from.
                if (fileName != Path.GetFileName(this.m_LsxFilePath))
                {
                    // The item Name is set to the file name so that OnAtlasClosed can remove it
                    // again with RemoveByKey. Opening the same name twice adds a second item, and
                    // one close removes only one of them.
                    this.tsmiMoveEntries.DropDownItems.Add(fileName);
                    this.tsmiMoveEntries.DropDownItems[this.tsmiMoveEntries.DropDownItems.Count - 1].Name = fileName;
                    // The handler wired here finds the target form by comparing this item's Text,
                    // the bare file name, with each open dialog's atlas file name.
                    this.tsmiMoveEntries.DropDownItems[this.tsmiMoveEntries.DropDownItems.Count - 1].Click += new EventHandler(this.OnMoveItemClicked);
                }
            }
        }

        public event AtlasLoadedEventHandler OnAtlasLoaded
        {
            // The Synchronized attribute locks on the instance for add and remove, so concurrent
            // subscriptions cannot lose a delegate in the combine or remove step.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_OnAtlasLoaded = (AtlasLoadedEventHandler) Delegate.Combine(m_OnAtlasLoaded, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_OnAtlasLoaded = (AtlasLoadedEventHandler) Delegate.Remove(m_OnAtlasLoaded, value);
            }
        }

        /// <summary>
        /// Handlers run on the calling thread, in subscription order, and receive the editor and
        /// the file name as passed in.
        /// </summary>
        protected void raise_OnAtlasLoaded(TextureAtlasEditorForm editor, string fileName)
        {
            // The delegate is copied to a local first, so an unsubscribe made between the null
            // check and the call cannot make the call hit null.
            AtlasLoadedEventHandler handler = this.m_OnAtlasLoaded;
            if (handler != null)
            {
                handler(editor, fileName);
            }
        }

        public event AtlasUnloadedEventHandler OnAtlasUnloaded
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_OnAtlasUnloaded = (AtlasUnloadedEventHandler) Delegate.Combine(m_OnAtlasUnloaded, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_OnAtlasUnloaded = (AtlasUnloadedEventHandler) Delegate.Remove(m_OnAtlasUnloaded, value);
            }
        }

        protected void raise_OnAtlasUnloaded(TextureAtlasEditorForm editor, string fileName)
        {
            // Copied to a local for the same reason as in raise_OnAtlasLoaded.
            AtlasUnloadedEventHandler handler = this.m_OnAtlasUnloaded;
            if (handler != null)
            {
                handler(editor, fileName);
            }
        }

        /// <summary>
        /// DisposeComponents runs only on the managed path, and the finally block makes sure the
        /// base form is disposed even if it throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.DisposeComponents();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // On the finalizer path, no managed components are touched, and only the base
                // form's own cleanup runs.
                base.Dispose(false);
            }
        }

        /// <summary>
        /// The title starts with "*READONLY*" when the atlas is read-only, "*EDIT*" when it has
        /// unsaved changes, or nothing, followed by the full atlas path. Read-only takes precedence
        /// over dirty. Only an exactly empty path gives "Editor", so a null path falls through and
        /// shows just the prefix.
        /// </summary>
        private void UpdateCaption()
        {
            if (this.m_LsxFilePath == "")
            {
                this.Text = "Editor";
            }
            else
            {
                string prefix;
                if (this.m_ReadOnly)
                {
                    prefix = "*READONLY* ";
                }
                else if (this.m_TextureAtlasDirty)
                {
                    prefix = "*EDIT* ";
                }
                else
                {
                    prefix = "";
                }
                // For example, a dirty, writable atlas at Atlas.lsx gives the title "*EDIT*
                // Atlas.lsx". The same atlas marked read-only gives "*READONLY* Atlas.lsx",
                // whether or not it is dirty.
                this.Text = prefix + this.m_LsxFilePath;
            }
        }

        /// <summary>
        /// This does nothing until an atlas is loaded. m_TextureSize is taken from the bitmap
        /// bounds, so a 1024x512 texture gives a SizeF of 1024 by 512.
        /// </summary>
        private void UpdatePreview(Bitmap bmp)
        {
            if (this.m_TextureAtlasLoaded)
            {
                GraphicsUnit unit = default(GraphicsUnit);
                // GetBounds fills unit with the unit of the returned rectangle. That unit is not
                // used afterwards, and the width and height are taken as they are.
                RectangleF bounds = bmp.GetBounds(ref unit);
                this.m_TextureSize = new SizeF(bounds.Width, bounds.Height);
                this.m_PreviewPanel.SetImage(bmp);
                this.m_PreviewPanel.RefreshPreview();
            }
        }

        private void UpdatePreview()
        {
            if (this.m_TextureAtlasLoaded)
            {
                // A new GDI+ bitmap is built from the FreeImage texture on every preview refresh,
                // including each toggle of the grid or the background.
                Bitmap bmp = FreeImage.GetBitmap(this.m_TextureAtlasTexture);
                // Toggling the grid or the background goes through this path, so the size stored
                // in m_TextureSize is refreshed each time as well.
                this.UpdatePreview(bmp);
            }
        }

        /// <summary>
        /// Every edit command stays disabled while nothing is loaded or the atlas is read-only.
        /// Save is enabled only while the atlas is dirty.
        /// </summary>
        private void UpdateToolStrip()
        {
            // New and Open are never changed here, so they stay available whatever the atlas
            // state.
            if (this.m_TextureAtlasLoaded && !this.m_ReadOnly)
            {
                this.btnAddEntries.Enabled = true;
                this.btnDeleteEntries.Enabled = true;
                this.addEntryToolStripMenuItem.Enabled = true;
                this.deleteEntriesToolStripMenuItem.Enabled = true;
                if (this.m_TextureAtlasDirty)
                {
                    this.btnSave.Enabled = true;
                    this.saveToolStripMenuItem.Enabled = true;
                }
                else
                {
                    this.btnSave.Enabled = false;
                    this.saveToolStripMenuItem.Enabled = false;
                }
                // The selection is read directly from the entry panel's list box. This method has
                // to run again after the selection changes for Replace and Move to follow it.
                ListBox listBox = this.m_EntryPanel.GetListBox();
                if (listBox.SelectedIndices.Count > 0)
                {
                    // Replace needs exactly one selected entry. Move accepts any non-empty
                    // selection.
                    if (listBox.SelectedIndices.Count == 1)
                    {
                        this.btnReplace.Enabled = true;
                        this.replaceEntryToolStripMenuItem.Enabled = true;
                    }
                    else
                    {
                        this.btnReplace.Enabled = false;
                        this.replaceEntryToolStripMenuItem.Enabled = false;
                    }
                    this.tsmiMoveEntries.Enabled = true;
                }
                else
                {
                    this.btnReplace.Enabled = false;
                    this.replaceEntryToolStripMenuItem.Enabled = false;
                    this.tsmiMoveEntries.Enabled = false;
                }
            }
            else
            {
                this.btnAddEntries.Enabled = false;
                this.btnDeleteEntries.Enabled = false;
                this.addEntryToolStripMenuItem.Enabled = false;
                this.deleteEntriesToolStripMenuItem.Enabled = false;
                this.btnSave.Enabled = false;
                this.saveToolStripMenuItem.Enabled = false;
                this.btnReplace.Enabled = false;
                this.replaceEntryToolStripMenuItem.Enabled = false;
                this.tsmiMoveEntries.Enabled = false;
            }
        }

        /// <summary>
        /// Builds the menus, toolbar and split container in code. Save, Add, Delete and Replace
        /// start disabled, which matches UpdateToolStrip's unloaded state, but Move Entries is not
        /// disabled here and stays enabled until UpdateToolStrip first runs. Show grid and
        /// Background start checked. KeyPreview is switched on here, and the form's KeyDown, KeyUp
        /// and FormClosing handlers are attached at the end. Layout is suspended while controls are
        /// added and resumed afterwards, so it is computed once.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager manager = new ComponentResourceManager(typeof(TextureAtlasEditorForm));
            this.menuStrip1 = new MenuStrip();
            this.fileToolStripMenuItem = new ToolStripMenuItem();
            this.newToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.openToolStripMenuItem = new ToolStripMenuItem();
            this.saveToolStripMenuItem = new ToolStripMenuItem();
            this.editToolStripMenuItem = new ToolStripMenuItem();
            this.addEntryToolStripMenuItem = new ToolStripMenuItem();
            this.deleteEntriesToolStripMenuItem = new ToolStripMenuItem();
            this.replaceEntryToolStripMenuItem = new ToolStripMenuItem();
            this.tsmiMoveEntries = new ToolStripMenuItem();
            this.viewToolStripMenuItem = new ToolStripMenuItem();
            this.showGridToolStripMenuItem = new ToolStripMenuItem();
            this.backgroundToolStripMenuItem = new ToolStripMenuItem();
            this.toolStrip1 = new ToolStrip();
            this.btnNew = new ToolStripButton();
            this.btnOpen = new ToolStripButton();
            this.btnSave = new ToolStripButton();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.btnAddEntries = new ToolStripButton();
            this.btnDeleteEntries = new ToolStripButton();
            this.btnReplace = new ToolStripButton();
            this.splitContainer = new SplitContainer();
            this.menuStrip1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.splitContainer.SuspendLayout();
            base.SuspendLayout();
            this.menuStrip1.Items.AddRange(new ToolStripItem[] { this.fileToolStripMenuItem, this.editToolStripMenuItem, this.viewToolStripMenuItem });
            this.menuStrip1.Location = new Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new Size(0x2de, 0x18);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            this.fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.newToolStripMenuItem, this.toolStripSeparator1, this.openToolStripMenuItem, this.saveToolStripMenuItem });
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new Size(0x25, 20);
            this.fileToolStripMenuItem.Text = "File";
            this.newToolStripMenuItem.Image = (Image) manager.GetObject("newToolStripMenuItem.Image");
            this.newToolStripMenuItem.Name = "newToolStripMenuItem";
            this.newToolStripMenuItem.Size = new Size(0x98, 0x16);
            this.newToolStripMenuItem.Text = "New";
            this.newToolStripMenuItem.Click += new EventHandler(this.OnNewToolStripMenuItemClick);
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(0x95, 6);
            this.openToolStripMenuItem.Image = (Image) manager.GetObject("openToolStripMenuItem.Image");
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl + O";
            this.openToolStripMenuItem.Size = new Size(0x98, 0x16);
            this.openToolStripMenuItem.Text = "Open";
            this.openToolStripMenuItem.Click += new EventHandler(this.OnOpenToolStripMenuItemClick);
            this.saveToolStripMenuItem.Enabled = false;
            this.saveToolStripMenuItem.Image = (Image) manager.GetObject("saveToolStripMenuItem.Image");
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl + S";
            this.saveToolStripMenuItem.Size = new Size(0x98, 0x16);
            this.saveToolStripMenuItem.Text = "Save";
            this.saveToolStripMenuItem.Click += new EventHandler(this.OnSaveToolStripMenuItemClick);
            this.editToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.addEntryToolStripMenuItem, this.deleteEntriesToolStripMenuItem, this.replaceEntryToolStripMenuItem, this.tsmiMoveEntries });
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new Size(0x27, 20);
            this.editToolStripMenuItem.Text = "Edit";
            this.addEntryToolStripMenuItem.Enabled = false;
            this.addEntryToolStripMenuItem.Image = (Image) manager.GetObject("addEntryToolStripMenuItem.Image");
            this.addEntryToolStripMenuItem.Name = "addEntryToolStripMenuItem";
            this.addEntryToolStripMenuItem.ShortcutKeyDisplayString = "Ctrl + A";
            this.addEntryToolStripMenuItem.Size = new Size(0xb6, 0x16);
            this.addEntryToolStripMenuItem.Text = "Add Entries";
            this.addEntryToolStripMenuItem.Click += new EventHandler(this.OnAddEntryToolStripMenuItemClick);
            this.deleteEntriesToolStripMenuItem.Enabled = false;
            this.deleteEntriesToolStripMenuItem.Image = (Image) manager.GetObject("deleteEntriesToolStripMenuItem.Image");
            this.deleteEntriesToolStripMenuItem.Name = "deleteEntriesToolStripMenuItem";
            this.deleteEntriesToolStripMenuItem.ShortcutKeyDisplayString = "Del";
            this.deleteEntriesToolStripMenuItem.Size = new Size(0xb6, 0x16);
            this.deleteEntriesToolStripMenuItem.Text = "Delete Entries";
            this.deleteEntriesToolStripMenuItem.Click += new EventHandler(this.OnDeleteEntriesToolStripMenuItemClick);
            this.replaceEntryToolStripMenuItem.Enabled = false;
            this.replaceEntryToolStripMenuItem.Image = (Image) manager.GetObject("replaceEntryToolStripMenuItem.Image");
            this.replaceEntryToolStripMenuItem.Name = "replaceEntryToolStripMenuItem";
            this.replaceEntryToolStripMenuItem.Size = new Size(0xb6, 0x16);
            this.replaceEntryToolStripMenuItem.Text = "Replace entry";
            this.replaceEntryToolStripMenuItem.Click += new EventHandler(this.OnReplaceEntryToolStripMenuItemClick);
            this.tsmiMoveEntries.Name = "tsmiMoveEntries";
            this.tsmiMoveEntries.Size = new Size(0xb6, 0x16);
            this.tsmiMoveEntries.Text = "Move Entries";
            this.viewToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.showGridToolStripMenuItem, this.backgroundToolStripMenuItem });
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new Size(0x2c, 20);
            this.viewToolStripMenuItem.Text = "View";
            this.showGridToolStripMenuItem.Checked = true;
            this.showGridToolStripMenuItem.CheckState = CheckState.Checked;
            this.showGridToolStripMenuItem.Name = "showGridToolStripMenuItem";
            this.showGridToolStripMenuItem.Size = new Size(0x8a, 0x16);
            this.showGridToolStripMenuItem.Text = "Show grid";
            this.showGridToolStripMenuItem.Click += new EventHandler(this.OnShowGridToolStripMenuItemClick);
            this.backgroundToolStripMenuItem.Checked = true;
            this.backgroundToolStripMenuItem.CheckState = CheckState.Checked;
            this.backgroundToolStripMenuItem.Name = "backgroundToolStripMenuItem";
            this.backgroundToolStripMenuItem.Size = new Size(0x8a, 0x16);
            this.backgroundToolStripMenuItem.Text = "Background";
            this.backgroundToolStripMenuItem.Click += new EventHandler(this.OnBackgroundToolStripMenuItemClick);
            this.toolStrip1.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new ToolStripItem[] { this.btnNew, this.btnOpen, this.btnSave, this.toolStripSeparator3, this.btnAddEntries, this.btnDeleteEntries, this.btnReplace });
            this.toolStrip1.Location = new Point(0, 0x18);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new Size(0x2de, 0x19);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            this.btnNew.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnNew.Image = (Image) manager.GetObject("btnNew.Image");
            this.btnNew.ImageTransparentColor = Color.Magenta;
            this.btnNew.Name = "btnNew";
            this.btnNew.Size = new Size(0x17, 0x16);
            this.btnNew.Text = "New";
            this.btnNew.Click += new EventHandler(this.OnBtnNewClick);
            this.btnOpen.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnOpen.Image = (Image) manager.GetObject("btnOpen.Image");
            this.btnOpen.ImageTransparentColor = Color.Magenta;
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new Size(0x17, 0x16);
            this.btnOpen.Text = "Open";
            this.btnOpen.Click += new EventHandler(this.OnBtnOpenClick);
            this.btnSave.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnSave.Enabled = false;
            this.btnSave.Image = (Image) manager.GetObject("btnSave.Image");
            this.btnSave.ImageTransparentColor = Color.Magenta;
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(0x17, 0x16);
            this.btnSave.Text = "Save";
            this.btnSave.Click += new EventHandler(this.OnBtnSaveClick);
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new Size(6, 0x19);
            this.btnAddEntries.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnAddEntries.Enabled = false;
            this.btnAddEntries.Image = (Image) manager.GetObject("btnAddEntries.Image");
            this.btnAddEntries.ImageTransparentColor = Color.Magenta;
            this.btnAddEntries.Name = "btnAddEntries";
            this.btnAddEntries.Size = new Size(0x17, 0x16);
            this.btnAddEntries.Text = "Add entries";
            this.btnAddEntries.Click += new EventHandler(this.OnBtnAddEntriesClick);
            this.btnDeleteEntries.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnDeleteEntries.Enabled = false;
            this.btnDeleteEntries.Image = (Image) manager.GetObject("btnDeleteEntries.Image");
            this.btnDeleteEntries.ImageTransparentColor = Color.Magenta;
            this.btnDeleteEntries.Name = "btnDeleteEntries";
            this.btnDeleteEntries.Size = new Size(0x17, 0x16);
            this.btnDeleteEntries.Text = "Delet entries";
            this.btnDeleteEntries.Click += new EventHandler(this.OnBtnDeleteEntriesClick);
            this.btnReplace.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnReplace.Enabled = false;
            this.btnReplace.Image = (Image) manager.GetObject("btnReplace.Image");
            this.btnReplace.ImageTransparentColor = Color.Magenta;
            this.btnReplace.Name = "btnReplace";
            this.btnReplace.Size = new Size(0x17, 0x16);
            this.btnReplace.Text = "Replace entry";
            this.btnReplace.Click += new EventHandler(this.OnBtnReplaceClick);
            this.splitContainer.Dock = DockStyle.Fill;
            this.splitContainer.FixedPanel = FixedPanel.Panel1;
            this.splitContainer.Location = new Point(0, 0x31);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Size = new Size(0x2de, 0x19d);
            this.splitContainer.SplitterDistance = 250;
            this.splitContainer.TabIndex = 2;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x2de, 0x1ce);
            base.Controls.Add(this.splitContainer);
            base.Controls.Add(this.toolStrip1);
            base.Controls.Add(this.menuStrip1);
            base.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            base.KeyPreview = true;
            base.MainMenuStrip = this.menuStrip1;
            base.Name = "TextureAtlasEditorForm";
            this.ShowIcon = false;
            this.Text = "Editor";
            base.KeyUp += new KeyEventHandler(this.OnTextureAtlasEditorFormKeyUp);
            base.FormClosing += new FormClosingEventHandler(this.OnTextureAtlasEditorFormFormClosing);
            base.KeyDown += new KeyEventHandler(this.OnTextureAtlasEditorFormKeyDown);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.splitContainer.ResumeLayout(false);
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// The numeric values are explicit, with TATSU = 0, so a default EDITOR_TYPE is TATSU
        /// rather than UNKNOWN.
        /// </summary>
        public enum EDITOR_TYPE
        {
            GLASSES = 1,
            TATSU = 0,
            /// <summary>
            /// Both folder properties fall back to Public/Main/ for UNKNOWN.
            /// </summary>
            UNKNOWN = 2
        }

        /// <summary>
        /// Signature for OnAtlasLoaded handlers, which receive the raising editor and the loaded
        /// file's name.
        /// </summary>
        public delegate void AtlasLoadedEventHandler(TextureAtlasEditorForm editor, string fileLoaded);

        /// <summary>
        /// Signature for OnAtlasUnloaded handlers, which receive the raising editor and the
        /// unloaded file's name.
        /// </summary>
        public delegate void AtlasUnloadedEventHandler(TextureAtlasEditorForm editor, string fileUnloaded);

        /// <summary>
        /// The uv field is a raw pointer into native atlas data, so it is only valid while that
        /// atlas memory is alive.
        /// </summary>
        private class MapEntry
        {
            public string id;
            /// <summary>
            /// Because this is a pointer and not a copy, changes made through uv go straight into
            /// the native atlas data.
            /// </summary>
            public unsafe ls.TextureMapIconUVEntry* uv;
            public int posX;
            public int posY;
        }
    }
}
