using System;
using System.IO;
using System.Windows.Forms;
using AlnoTix;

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
            m_TextureAtlas = ls.Globals.TextureAtlas_Create();
            m_TextureAtlasLoaded = true;
            m_TextureAtlasDirty = false;
            m_LsxFilePath = null;
            UpdateCaption();
            UpdateToolStrip();
        }

        /// <summary>
        /// Opens the atlas file (.lsx) and its texture.
        /// </summary>
        public unsafe void OpenTextureAtlas(string file)
        {
            if (!CloseTextureAtlas())
                return;
            m_TextureAtlas = ls.Globals.TextureAtlas_Load(file);
            m_TextureAtlasLoaded = m_TextureAtlas != null;
            m_TextureAtlasDirty = false;
            m_LsxFilePath = m_TextureAtlasLoaded ? file : null;
            if (m_TextureAtlasLoaded)
                raise_OnAtlasLoaded(this, file);
            UpdateCaption();
            UpdateToolStrip();
            UpdatePreview();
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
                if (result == DialogResult.Yes && !SaveTextureAtlas())
                    return false;
            }
            if (m_TextureAtlasLoaded && m_LsxFilePath != null)
                raise_OnAtlasUnloaded(this, m_LsxFilePath);
            m_TextureAtlasLoaded = false;
            m_TextureAtlasDirty = false;
            return true;
        }

        private unsafe bool SaveTextureAtlas()
        {
            if (!m_TextureAtlasLoaded)
                return false;
            if (m_LsxFilePath == null)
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
            m_TextureAtlasDirty = false;
            UpdateCaption();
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
                    string name = Path.GetFileNameWithoutExtension(file);
                    ls.Globals.TextureAtlas_AddEntry(m_TextureAtlas, name, file);
                    m_EntryPanel.GetListBox().Items.Add(name);
                }
            }
            m_TextureAtlasDirty = true;
            UpdateCaption();
            UpdatePreview();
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
            object[] selected = new object[listBox.SelectedItems.Count];
            listBox.SelectedItems.CopyTo(selected, 0);
            foreach (object item in selected)
            {
                ls.Globals.TextureAtlas_RemoveEntry(m_TextureAtlas, (string)item);
                listBox.Items.Remove(item);
            }
            m_TextureAtlasDirty = true;
            UpdateCaption();
            UpdatePreview();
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
                string name = (string)listBox.SelectedItem;
                ls.Globals.TextureAtlas_RemoveEntry(m_TextureAtlas, name);
                ls.Globals.TextureAtlas_AddEntry(m_TextureAtlas, name, dialog.FileName);
            }
            m_TextureAtlasDirty = true;
            UpdateCaption();
            UpdatePreview();
        }

        /// <summary>
        /// Moves the selected entries into the atlas open in another editor.
        /// </summary>
        private void MoveEntries(string targetAtlas)
        {
            TextureAtlasPlugin plugin = ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>().GetPlugin<TextureAtlasPlugin>();
            ListBox listBox = m_EntryPanel.GetListBox();
            foreach (TextureAtlasEditorForm form in plugin.GetDialogs())
            {
                if (form != this && form.GetOpenTextureAtlas() == targetAtlas)
                {
                    foreach (object item in listBox.SelectedItems)
                        form.m_EntryPanel.GetListBox().Items.Add(item);
                    form.m_TextureAtlasDirty = true;
                    DeleteEntries(true);
                    break;
                }
            }
        }

        private void DisposeComponents()
        {
            if (components != null)
                components.Dispose();
        }
    }
}
