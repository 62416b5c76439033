using System.IO;
using AlnoTix;
using DortaLor;

namespace EoCPlugin
{
    /// <summary>
    /// The story (Osiris) files of the active mod that the story editor reads: the story header,
    /// the goals folder and the objects file for auto-completion, all in the mod's Story folder.
    /// </summary>
    public class MOsirisManager : StoryPlugin.IOsirisManager, StoryPlugin.IAutoCompleteSupplier
    {
        private static readonly MOsirisManager s_Instance = new MOsirisManager();

        public static MOsirisManager Instance
        {
            get { return s_Instance; }
        }

        /// <summary>
        /// The Story folder of the active mod; empty while no mod is active.
        /// </summary>
        public string GetStoryFolder()
        {
            MModule mod = FrameworkPlugin.MModManager != null ? FrameworkPlugin.MModManager.ActiveMod : null;
            if (mod == null)
                return string.Empty;
            return Path.Combine(ToolFramework.Instance.GameDataPath, LevelObject.s_ModIntermediatePath, mod.Folder, "Story");
        }

        public string GetStoryHeaderFile()
        {
            string folder = GetStoryFolder();
            return folder.Length == 0 ? string.Empty : Path.Combine(folder, "story_header.txt");
        }

        public string GetGoalsPath()
        {
            string folder = GetStoryFolder();
            return folder.Length == 0 ? string.Empty : Path.Combine(folder, "Goals");
        }

        public string GetObjectFile()
        {
            string folder = GetStoryFolder();
            return folder.Length == 0 ? string.Empty : Path.Combine(folder, "story_objects.txt");
        }
    }
}
