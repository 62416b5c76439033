using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using AlnoTix;

namespace DortaLor
{
    /// <summary>
    /// The translated string keys of every key file, by file path.
    /// </summary>
    public class TLocaCollectionData : Dictionary<string, Dictionary<string, MTranslatedString>>
    {
    }

    /// <summary>
    /// Tools > Translated string keys: the editor of the translated string key files of the loaded
    /// module, and the finder of key problems.
    /// </summary>
    public class TranslatedStringKeyPlugin : IPlugin
    {
        private TranslatedStringKeyEditorForm m_EditorForm;

        public override bool Init()
        {
            return true;
        }

        public override bool Start()
        {
            MenuBarService menuBarService = (MenuBarService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(MenuBarService));
            if (menuBarService != null)
            {
                ToolStripMenuItem editor = new ToolStripMenuItem();
                editor.Name = "Translated string keys";
                editor.Text = "Translated string keys...";
                editor.Click += (sender, e) => CreatePanel(sender);
                menuBarService.AddSubMenuItem("Tools", editor);

                ToolStripMenuItem problems = new ToolStripMenuItem();
                problems.Name = "Translated string key problems";
                problems.Text = "Translated string key problems...";
                problems.Click += (sender, e) => new TranslatedStringKeyProblemFinder(GetTranslatedStringKeyEditorForm()).Show();
                menuBarService.AddSubMenuItem("Tools", problems);
            }
            return true;
        }

        public override bool Stop()
        {
            if (m_EditorForm != null && !m_EditorForm.IsDisposed)
                m_EditorForm.Close();
            return true;
        }

        public override bool AutoSave(string autoSavePath, AutoSavePlugin autoSavePlugin)
        {
            return false;
        }

        public override void OnModuleUnloaded(object sender, EventArgs e)
        {
            if (m_EditorForm != null && !m_EditorForm.IsDisposed)
                m_EditorForm.Close();
        }

        /// <summary>
        /// Shows the key editor, making it when there is none.
        /// </summary>
        public void CreatePanel(object sender)
        {
            if (m_EditorForm == null || m_EditorForm.IsDisposed)
                m_EditorForm = new TranslatedStringKeyEditorForm();
            m_EditorForm.Show();
            m_EditorForm.BringToFront();
        }

        public TranslatedStringKeyEditorForm GetTranslatedStringKeyEditorForm()
        {
            return m_EditorForm;
        }

        /// <summary>
        /// The speakers named in the key files open in the editor.
        /// </summary>
        public List<string> GetSpeakerList()
        {
            List<string> speakers = new List<string>();
            if (m_EditorForm == null || m_EditorForm.IsDisposed)
                return speakers;
            foreach (TranslatedStringKeyPanel panel in m_EditorForm.Panels)
            {
                foreach (System.Data.DataRow row in panel.GetTable().Rows)
                {
                    foreach (string speaker in new MSpeakerList(row["Speaker"] as string))
                    {
                        if (!speakers.Contains(speaker))
                            speakers.Add(speaker);
                    }
                }
            }
            speakers.Sort();
            return speakers;
        }

        /// <summary>
        /// The localization folders of the loaded module and of the modules it depends on: each
        /// module's Public folder's Localization, whose sub folders hold the string tables.
        /// </summary>
        public List<string> GetLocalizationRoots()
        {
            List<string> roots = new List<string>();
            string publicPath = Path.Combine(ToolFramework.Instance.GameDataPath, "Public");
            MModule active = FrameworkPlugin.MModManager != null ? FrameworkPlugin.MModManager.ActiveMod : null;
            if (active != null)
            {
                foreach (MModule module in active.GetLoadOrderedModules())
                    roots.Add(Path.Combine(publicPath, module.Folder, "Localization"));
            }
            return roots;
        }

        /// <summary>
        /// Reads the keys of every key file (.lsb) under the localization folders.
        /// </summary>
        public void CollectLocaFiles(TLocaCollectionData collection)
        {
            foreach (string root in GetLocalizationRoots())
            {
                if (!Directory.Exists(root))
                    continue;
                foreach (string file in Directory.GetFiles(root, "*.lsb", SearchOption.AllDirectories))
                {
                    MTranslatedStringTable table = new MTranslatedStringTable();
                    if (table.Load(file))
                        collection[file] = new Dictionary<string, MTranslatedString>(table.InnerTable);
                    table.Dispose();
                }
            }
        }
    }
}
