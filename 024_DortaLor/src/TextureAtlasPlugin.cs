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
        private TextureAtlasEditorForm m_Editor;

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
            if (m_Editor != null && !m_Editor.IsDisposed)
                m_Editor.Close();
            return true;
        }

        public override bool AutoSave(string autoSavePath, AutoSavePlugin autoSavePlugin)
        {
            return false;
        }

        public void ShowEditor(object sender, EventArgs e)
        {
            if (m_Editor == null || m_Editor.IsDisposed)
                m_Editor = new TextureAtlasEditorForm();
            m_Editor.Show(ToolFramework.Instance.MainForm);
            m_Editor.BringToFront();
        }
    }
}
