using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AlnoTix;

namespace LSMaterialPlugin
{
    /// <summary>
    /// Tools > Material Editor: opens the node graph editor that generates the materials' shaders.
    /// </summary>
    public class MaterialPlugin : IPlugin
    {
        private readonly List<MaterialEditorForm> m_Editors = new List<MaterialEditorForm>();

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
                item.Name = "Material Editor";
                item.Text = "Material Editor...";
                item.Click += ShowEditor;
                menuBarService.AddSubMenuItem("Tools", item);
            }
            return true;
        }

        public override bool Stop()
        {
            foreach (MaterialEditorForm editor in m_Editors.ToArray())
                editor.Close();
            return true;
        }

        public override bool AutoSave(string autoSavePath, AutoSavePlugin autoSavePlugin)
        {
            return false;
        }

        /// <summary>
        /// The open material editors.
        /// </summary>
        public IEnumerable<MaterialEditorForm> Editors
        {
            get { return m_Editors; }
        }

        public void ShowEditor(object sender, EventArgs e)
        {
            MaterialEditorForm editor = CreateEditor(true);
            editor.Show(ToolFramework.Instance.MainForm);
        }

        public MaterialEditorForm CreateEditor(bool withPreview)
        {
            MaterialEditorForm editor = new MaterialEditorForm(withPreview);
            editor.FormClosed += (s, args) => m_Editors.Remove(editor);
            m_Editors.Add(editor);
            return editor;
        }
    }
}
