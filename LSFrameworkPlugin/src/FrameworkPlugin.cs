using System;
using System.Collections.Generic;
using AlnoTix;

namespace DortaLor
{
    /// <summary>
    /// The first plugin the start registers: it takes the engine's application, module manager and
    /// template manager, and gives the other plugins the paths of the active module.
    /// </summary>
    public partial class FrameworkPlugin : IPlugin
    {
        private static unsafe IApp* s_AppInstance = null;
        private static unsafe ls.ModManager* s_ModManager = null;
        private static ITemplateManager s_TemplateManager = new ITemplateManager();
        private static MModManager s_MModManager = null;

        public static unsafe IApp* AppInstance
        {
            get { return s_AppInstance; }
        }

        public static unsafe ls.ModManager* ModManager
        {
            get { return s_ModManager; }
        }

        public static ITemplateManager TemplateManager
        {
            get { return s_TemplateManager; }
        }

        public static MModManager MModManager
        {
            get { return s_MModManager; }
        }

        private EditorFramework.Interfaces.IFrame m_ActiveFrame;

        /// <summary>
        /// The render frame that last had the focus.
        /// </summary>
        public EditorFramework.Interfaces.IFrame ActiveFrame
        {
            get { return m_ActiveFrame; }
            set { m_ActiveFrame = value; }
        }

        /// <summary>
        /// The form the game is rendered into.
        /// </summary>
        public System.Windows.Forms.Form RenderFrm
        {
            get { return ToolFramework.Instance.RenderForm; }
        }

        public override unsafe bool Init()
        {
            s_AppInstance = Module1.GetEditorApp();
            s_ModManager = ls.Globals.EditorModManager;
            s_MModManager = new MModManager(s_ModManager);
            return true;
        }

        public override bool Start()
        {
            return true;
        }

        public override bool Stop()
        {
            return true;
        }

        public override bool AutoSave(string autoSavePath, AutoSavePlugin autoSavePlugin)
        {
            return false;
        }

        public override void OnModuleUnloaded(object sender, EventArgs e)
        {
            s_TemplateManager.Clear();
        }

        /// <summary>
        /// The root templates of the module that loaded come into the template manager.
        /// </summary>
        public override unsafe void OnModuleLoaded(object sender, EventArgs e)
        {
            Module1.ReloadRootTemplates(s_ModManager);
        }

        /// <summary>
        /// A level that loaded brings back the root templates (cleared when the level before it
        /// unloaded) and its own objects; its folder is where the level's data is kept.
        /// </summary>
        public override unsafe void OnLevelLoaded(object sender, EventArgs e)
        {
            string level = ToolFramework.Instance.Game != null ? ToolFramework.Instance.Game.CurrentLevel : null;
            string bank = MGameObjectController.GetLevelTemplateBank(level);
            ToolFramework.Instance.LevelDataPath = bank != null ? System.IO.Path.GetDirectoryName(bank) : null;
            Module1.ReloadRootTemplates(s_ModManager);
            MGameObjectController.LoadLevel(level);
        }

        #region Paths of the active module

        /// <summary>
        /// Editor folder of the active module, or of "Shared" while no module is loaded.
        /// </summary>
        private static string ActiveModEditorPath
        {
            get
            {
                MModule mod = s_MModManager != null ? s_MModManager.ActiveMod : null;
                return mod != null ? mod.EditorPath : System.IO.Path.Combine(ToolFramework.Instance.EditorDataPath + "Mods\\", "Shared");
            }
        }

        private static string SharedEditorPath
        {
            get { return System.IO.Path.Combine(ToolFramework.Instance.EditorDataPath + "Mods\\", "Shared"); }
        }

        public static string EffectEditorEffectsSourcePath
        {
            get { return System.IO.Path.Combine(ActiveModEditorPath, "Assets", "Effects", "Effects") + "\\"; }
        }

        public static string EffectEditorEffectsDefaultSourcePath
        {
            get { return System.IO.Path.Combine(SharedEditorPath, "Assets", "Effects", "Effects") + "\\"; }
        }

        /// <summary>
        /// The effect folders of the active module and of every module it depends on, in load
        /// order.
        /// </summary>
        public static List<string> EffectEditorEffectsSourcePathsLoadOrdered
        {
            get
            {
                List<string> paths = new List<string>();
                MModule mod = s_MModManager != null ? s_MModManager.ActiveMod : null;
                if (mod == null)
                {
                    paths.Add(EffectEditorEffectsDefaultSourcePath);
                    return paths;
                }
                foreach (MModule module in mod.GetLoadOrderedModules())
                {
                    paths.Add(System.IO.Path.Combine(module.EditorPath, "Assets", "Effects", "Effects") + "\\");
                }
                return paths;
            }
        }

        public static string EffectEditorModuleDefinitionPath
        {
            get { return System.IO.Path.Combine(SharedEditorPath, "Assets", "Effects", "ModuleDefinitions.xml"); }
        }

        public static string EffectEditorComponentDefinitionPath
        {
            get { return System.IO.Path.Combine(SharedEditorPath, "Assets", "Effects", "ComponentDefinitions.xml"); }
        }

        public static string StatsEditorSourcePath
        {
            get { return System.IO.Path.Combine(ActiveModEditorPath, "Stats") + "\\"; }
        }

        public static string StatsEditorDefaultSourcePath
        {
            get { return System.IO.Path.Combine(SharedEditorPath, "Stats") + "\\"; }
        }

        #endregion
    }
}
