/*
 * Runs one texture atlas editor window. Its state is an atlas handle from ls.Globals, its .lsx
 * path, and flags for loaded, unsaved and read-only, which the actions read. New and Open first go
 * through CloseTextureAtlas, which may save and empties the entry list; Open then refills the list
 * from the atlas. Each edit ends in AtlasChanged, which marks the atlas unsaved and rebuilds the
 * preview texture in list order. The plugin learns through raise_OnAtlasLoaded and
 * raise_OnAtlasUnloaded when a file-backed atlas appears or goes, and that tells the other editors
 * their move targets; MoveEntries writes straight into another editor's atlas and list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using AlnoTix;
using FreeImageAPI;

namespace DortaLor
{
    public partial class TextureAtlasEditorForm
    {
        public TextureAtlasEditorForm()
        {
            InitializeComponent();
            m_EntryPanel = new EntryPanel();
            m_EntryPanel.Dock = DockStyle.Fill;
            m_PreviewPanel = new TextureAtlasPreviewPanel();
            m_PreviewPanel.Dock = DockStyle.Fill;
            splitContainer.Panel1.Controls.Add(m_EntryPanel);
            splitContainer.Panel2.Controls.Add(m_PreviewPanel);
            // Delete, Replace and Move depend on the selection, so the tool strip is refreshed on
            // every selection change.
            m_EntryPanel.GetListBox().SelectedIndexChanged += (sender, e) => UpdateToolStrip();
            // With no atlas loaded yet, caption and buttons start in their empty state.
            UpdateCaption();
            UpdateToolStrip();
        }

        /// <summary>
        /// Starts an empty atlas that is saved to a file chosen on the first save.
        /// </summary>
        private unsafe void NewTextureAtlas()
        {
            if (!CloseTextureAtlas())
                return;
            // A null path marks the atlas as new, so its first save asks for a file. Until then no
            // other editor is told of it.
            m_TextureAtlas = ls.Globals.TextureAtlas_Create();
            m_TextureAtlasLoaded = true;
            // A fresh empty atlas counts as unchanged, so closing it right away asks nothing.
            m_TextureAtlasDirty = false;
            m_ReadOnly = false;
            m_LsxFilePath = null;
            UpdateCaption();
            UpdateToolStrip();
            UpdateTexture();
        }

        /// <summary>
        /// Opens the atlas file (.lsx) and its texture.
        /// </summary>
        public unsafe void OpenTextureAtlas(string file)
        {
            if (!CloseTextureAtlas())
                return;
            m_TextureAtlas = ls.Globals.TextureAtlas_Load(file);
            // A failed load leaves the form unloaded with no path, and the list stays empty from
            // CloseTextureAtlas.
            m_TextureAtlasLoaded = m_TextureAtlas != null;
            m_TextureAtlasDirty = false;
            m_LsxFilePath = m_TextureAtlasLoaded ? file : null;
            // An atlas another editor has open is only shown here, so neither save overwrites the other.
            m_ReadOnly = ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>().GetPlugin<TextureAtlasPlugin>().GetDialogs().Exists(editor => editor != this && editor.GetOpenTextureAtlas() == file);
            if (m_TextureAtlasLoaded)
            {
                foreach (string name in ls.Globals.TextureAtlas_GetEntries(m_TextureAtlas).Keys)
                    m_EntryPanel.GetListBox().Items.Add(name);
                // The entry list is filled before the announcement, so the atlas is complete when
                // others see it.
                raise_OnAtlasLoaded(this, file);
            }
            UpdateCaption();
            UpdateToolStrip();
            UpdateTexture();
        }

        /// <summary>
        /// Asks to save unsaved changes; false when the user cancels.
        /// </summary>
        private bool CloseTextureAtlas()
        {
            if (m_TextureAtlasDirty)
            {
                DialogResult result = MessageBox.Show("Save the current atlas?", "Texture atlas", MessageBoxButtons.YesNoCancel);
                if (result == DialogResult.Cancel)
                    return false;
                // A failed save, including a cancelled file dialog, aborts the close like Cancel,
                // so nothing unsaved is dropped.
                if (result == DialogResult.Yes && !SaveTextureAtlas())
                    return false;
            }
            // Only an atlas with a file was ever announced to the other editors, so only such an
            // atlas is withdrawn.
            if (m_TextureAtlasLoaded && m_LsxFilePath != null)
                raise_OnAtlasUnloaded(this, m_LsxFilePath);
            m_EntryPanel.GetListBox().Items.Clear();
            m_TextureAtlasLoaded = false;
            m_TextureAtlasDirty = false;
            return true;
        }

        private unsafe bool SaveTextureAtlas()
        {
            if (!m_TextureAtlasLoaded)
                return false;
            // isNew is taken before the dialog fills in the path; after that the path alone could
            // no longer tell a first save.
            bool isNew = m_LsxFilePath == null;
            if (isNew)
            {
                using (SaveFileDialog dialog = new SaveFileDialog())
                {
                    dialog.Filter = "Selnotra Studios Xml | *.lsx";
                    if (dialog.ShowDialog(this) != DialogResult.OK)
                        return false;
                    m_LsxFilePath = dialog.FileName;
                }
            }
            if (!ls.Globals.TextureAtlas_Save(m_TextureAtlas, m_LsxFilePath))
                return false;
            // Saved into its file, a new atlas is offered to the other editors' Move.
            if (isNew)
                raise_OnAtlasLoaded(this, m_LsxFilePath);
            m_TextureAtlasDirty = false;
            UpdateCaption();
            UpdateToolStrip();
            return true;
        }

        /// <summary>
        /// Adds the chosen icon images (.dds, .png) as entries.
        /// </summary>
        private unsafe void AddEntries()
        {
            if (!m_TextureAtlasLoaded || m_ReadOnly)
                return;
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Multiselect = true;
                dialog.Filter = "Images (*.dds;*.png)|*.dds;*.png";
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                foreach (string file in dialog.FileNames)
                {
                    // The entry name is the file name without folder or extension:
                    // "icons/sword.png" becomes "sword".
                    string name = Path.GetFileNameWithoutExtension(file);
                    ls.Globals.TextureAtlas_AddEntry(m_TextureAtlas, name, file);
                    // The atlas holds a name once: a second image of that name replaces the first.
                    if (!m_EntryPanel.GetListBox().Items.Contains(name))
                        m_EntryPanel.GetListBox().Items.Add(name);
                }
            }
            AtlasChanged();
        }

        /// <summary>
        /// Removes the selected entries; silently when moving them to another atlas.
        /// </summary>
        private unsafe void DeleteEntries(bool silent)
        {
            ListBox listBox = m_EntryPanel.GetListBox();
            if (!m_TextureAtlasLoaded || m_ReadOnly || listBox.SelectedItems.Count == 0)
                return;
            if (!silent && MessageBox.Show("Delete the selected entries?", "Texture atlas", MessageBoxButtons.OKCancel) != DialogResult.OK)
                return;
            // Removing items from the list also changes SelectedItems, so the selection is copied
            // first and the loop runs over the copy.
            object[] selected = new object[listBox.SelectedItems.Count];
            listBox.SelectedItems.CopyTo(selected, 0);
            foreach (object item in selected)
            {
                ls.Globals.TextureAtlas_RemoveEntry(m_TextureAtlas, (string)item);
                listBox.Items.Remove(item);
            }
            AtlasChanged();
        }

        /// <summary>
        /// Replaces the image of the selected entry, keeping its name.
        /// </summary>
        private unsafe void ReplaceEntry()
        {
            ListBox listBox = m_EntryPanel.GetListBox();
            if (!m_TextureAtlasLoaded || m_ReadOnly || listBox.SelectedItems.Count != 1)
                return;
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "Images (*.dds;*.png)|*.dds;*.png";
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                // The list box is left alone, because the entry keeps its name and only its image
                // path changes.
                string name = (string)listBox.SelectedItem;
                ls.Globals.TextureAtlas_RemoveEntry(m_TextureAtlas, name);
                ls.Globals.TextureAtlas_AddEntry(m_TextureAtlas, name, dialog.FileName);
            }
            AtlasChanged();
        }

        /// <summary>
        /// Moves the selected entries into the atlas open in another editor.
        /// </summary>
        private unsafe void MoveEntries(string targetAtlas)
        {
            TextureAtlasPlugin plugin = ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>().GetPlugin<TextureAtlasPlugin>();
            ListBox listBox = m_EntryPanel.GetListBox();
            foreach (TextureAtlasEditorForm form in plugin.GetDialogs())
            {
                if (form != this && form.GetOpenTextureAtlas() == targetAtlas)
                {
                    // The image paths are read from this atlas before DeleteEntries removes the
                    // entries here.
                    Dictionary<string, string> entries = ls.Globals.TextureAtlas_GetEntries(m_TextureAtlas);
                    foreach (object item in listBox.SelectedItems)
                    {
                        // The target gets the same image file under the same name, and its own
                        // list is kept in step.
                        ls.Globals.TextureAtlas_AddEntry(form.m_TextureAtlas, (string)item, entries[(string)item]);
                        if (!form.m_EntryPanel.GetListBox().Items.Contains(item))
                            form.m_EntryPanel.GetListBox().Items.Add(item);
                    }
                    form.AtlasChanged();
                    // Deleting comes after the copy, and it is silent because the user already
                    // chose the move.
                    DeleteEntries(true);
                    break;
                }
            }
        }

        /// <summary>
        /// After an edit: the atlas is marked changed, its caption, buttons and texture follow.
        /// </summary>
        private void AtlasChanged()
        {
            m_TextureAtlasDirty = true;
            UpdateCaption();
            UpdateToolStrip();
            UpdateTexture();
        }

        /// <summary>
        /// Makes the atlas texture from the entries' images, a 64x64 cell each, eight to a row in
        /// the order of the entry list, and shows it.
        /// </summary>
        private unsafe void UpdateTexture()
        {
            // The previous texture is freed before a new one is made for the current entries.
            FreeImage.UnloadEx(ref m_TextureAtlasTexture);
            ListBox.ObjectCollection items = m_EntryPanel.GetListBox().Items;
            Dictionary<string, string> images = ls.Globals.TextureAtlas_GetEntries(m_TextureAtlas);
            // The texture is 512 pixels wide with one 64-pixel row per eight entries, rounded up.
            // Ten entries give (10+7)/8 = 2 rows, so 512x128. No entries still give one row,
            // 512x64.
            m_TextureAtlasTexture = FreeImage.Allocate(8 * 64, Math.Max(1, (items.Count + 7) / 8) * 64, 32, 0, 0, 0);
            for (int i = 0; i < items.Count; i++)
            {
                FREE_IMAGE_FORMAT format = FREE_IMAGE_FORMAT.FIF_UNKNOWN;
                // Images are looked up by the list's names, so the cell order follows the list and
                // not the dictionary.
                FIBITMAP image = FreeImage.LoadEx(images[(string)items[i]], FREE_IMAGE_LOAD_FLAGS.DEFAULT, ref format);
                FIBITMAP cell = FreeImage.Rescale(image, 64, 64, FREE_IMAGE_FILTER.FILTER_CATMULLROM);
                // Entry i goes to column i % 8 and row i / 8; entry 9 lands at x 64, y 64. An
                // alpha of 256 is above the 0–255 blend range, so the cell is pasted in without
                // blending.
                FreeImage.Paste(m_TextureAtlasTexture, cell, i % 8 * 64, i / 8 * 64, 256);
                // Both the loaded image and its rescaled copy are freed on each pass; only the
                // atlas texture is kept.
                FreeImage.UnloadEx(ref image);
                FreeImage.UnloadEx(ref cell);
            }
            UpdatePreview();
        }

        private void DisposeComponents()
        {
            if (components != null)
                components.Dispose();
        }
    }
}
