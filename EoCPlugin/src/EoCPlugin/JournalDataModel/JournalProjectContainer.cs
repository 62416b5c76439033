using System.Collections.Generic;
using System.IO;
using AlnoTix;
using DortaLor;

namespace EoCPlugin.JournalDataModel
{
    /// <summary>
    /// The journal projects: one per available mod, in load order, with its journal in the mod's
    /// Story/Journal folder. Only the active mod's journal can be saved.
    /// </summary>
    public sealed class JournalProjectContainer : JournalAbstractItem
    {
        private readonly Dictionary<string, JournalProject> m_Items = new Dictionary<string, JournalProject>();

        public JournalProjectContainer()
        {
            MModManager manager = FrameworkPlugin.MModManager;
            MModule active = manager != null ? manager.ActiveMod : null;
            if (active == null)
                return;
            foreach (MModule mod in active.GetDependentModules())
            {
                AddProject(mod.Name, GetJournalFolder(mod.Folder), false);
            }
            AddProject(active.Name, GetJournalFolder(active.Folder), true);
        }

        public static string GetJournalFolder(string modFolder)
        {
            return Path.Combine(ToolFramework.Instance.GameDataPath, LevelObject.s_ModIntermediatePath, modFolder, "Story", "Journal").Replace("\\", "/");
        }

        /// <summary>
        /// Adds a project and reads its definitions; a name already used is refused.
        /// </summary>
        public JournalProject AddProject(string name, string folder, bool canSave)
        {
            if (m_Items.ContainsKey(name))
                return null;
            JournalProject project = new JournalProject(this, name, folder, canSave);
            project.ReloadDefinitions();
            m_Items.Add(name, project);
            return project;
        }

        public Dictionary<string, JournalProject> Items
        {
            get { return m_Items; }
        }

        public override string Name
        {
            get { return "Projects"; }
        }
    }
}
