using System;
using System.Windows.Forms;
using AlnoTix;

namespace DortaLor
{
    /// <summary>
    /// Tools > Texture atlas editor: opens the editor of the icon atlases.
    /// </summary>
    public class TextureAtlasPlugin : IPlugin
    {
        private readonly System.Collections.Generic.List<TextureAtlasEditorForm> m_Dialogs = new System.Collections.Generic.List<TextureAtlasEditorForm>();

        public override bool Init()
        {
            return true;
        }

        public override bool Start()
        {
            MenuBarService menuBarService = (MenuBarService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(MenuBarService));
            if (menuBarService != null)
            {
                ToolStripMenuItem item = new ToolStripMenuItem();
                item.Name = "Texture atlas editor";
                item.Text = "Texture atlas editor...";
                item.Click += ShowEditor;
                menuBarService.AddSubMenuItem("Tools", item);
            }
            return true;
        }

        public override bool Stop()
        {
            foreach (TextureAtlasEditorForm dialog in m_Dialogs.ToArray())
                dialog.Close();
            return true;
        }

        public override bool AutoSave(string autoSavePath, AutoSavePlugin autoSavePlugin)
        {
            return false;
        }

        /// <summary>
        /// Each click opens another editor; every open editor can move entries to the others.
        /// </summary>
        public void ShowEditor(object sender, EventArgs e)
        {
            TextureAtlasEditorForm editor = new TextureAtlasEditorForm();
            editor.OnAtlasLoaded += OnAtlasLoaded;
            editor.OnAtlasUnloaded += OnAtlasUnloaded;
            // A closed editor's atlas is no longer a move target of the others.
            editor.FormClosed += (s, args) => { m_Dialogs.Remove(editor); OnAtlasUnloaded(editor, editor.GetOpenTextureAtlas()); };
            m_Dialogs.Add(editor);
            editor.Show(ToolFramework.Instance.MainForm);
        }

        /// <summary>
        /// The open texture atlas editors.
        /// </summary>
        public System.Collections.Generic.List<TextureAtlasEditorForm> GetDialogs()
        {
            return m_Dialogs;
        }

        /// <summary>
        /// Tells the other editors that an atlas was opened, so they offer it as a move target.
        /// </summary>
        private void OnAtlasLoaded(TextureAtlasEditorForm editor, string file)
        {
            foreach (TextureAtlasEditorForm dialog in m_Dialogs)
            {
                if (dialog != editor)
                {
                    dialog.OnAtlasOpened(file);
                    editor.OnAtlasOpened(dialog.GetOpenTextureAtlas());
                }
            }
        }

        private void OnAtlasUnloaded(TextureAtlasEditorForm editor, string file)
        {
            foreach (TextureAtlasEditorForm dialog in m_Dialogs)
            {
                if (dialog != editor)
                    dialog.OnAtlasClosed(file);
            }
        }
    }
}
