using System.Reflection;
using System.Windows.Forms;
using AlnoTix;
using EditorFramework.Interfaces;
using WeifenLuo.WinFormsUI.Docking;

namespace Glasses
{
    /// <summary>
    /// The steps of GlassesApp.Start that need no WPF: the framework's data paths, group ids and
    /// help map, the main dock panel with the level view, the resource preview, and the project to
    /// open.
    /// </summary>
    public static class GlassesStart
    {
        /// <summary>
        /// The wiki help map (HelpManager) in the editor's config folder.
        /// </summary>
        public const string WikiHelpFileName = "WikiHelp.xml";

        /// <summary>
        /// Runs first, before FileAccess is touched: the game data is the Data folder beside the
        /// program and the editor data its Editor folder (both end with a separator, as the code
        /// joins them to file names); the engine keeps its modules in the same game data. Group
        /// ids come from the level's objects. The wiki help map loads from the config folder when
        /// it is there.
        /// </summary>
        public static void SetFrameworkParts()
        {
            string programFolder = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            ToolFramework.Instance.GameDataPath = System.IO.Path.Combine(programFolder, "Data") + System.IO.Path.DirectorySeparatorChar;
            ToolFramework.Instance.EditorDataPath = System.IO.Path.Combine(ToolFramework.Instance.GameDataPath, "Editor") + System.IO.Path.DirectorySeparatorChar;
            ls.Globals.GameDataPath = ToolFramework.Instance.GameDataPath;

            ToolFramework.Instance.GroupIDGetter = EntityRegistry.Instance;

            // Clicks and box drags in the level view pick the level's objects.
            DortaLor.LevelObjectPicker picker = new DortaLor.LevelObjectPicker();
            ToolFramework.Instance.RayCaster = picker;
            ToolFramework.Instance.BoxPicker = picker;

            // The auto-save writes every five minutes into three rotating slots, in the editor
            // data's AutoSave folder (Editor\AutoSave\0 to 2 under the game data).
            ToolFramework.Instance.AutoSaveDataPath = "AutoSave";
            ToolFramework.Instance.AutoSaveInterval = 300;
            ToolFramework.Instance.AutoSaveCount = 3;

            string wikiHelpFile = System.IO.Path.Combine(FileAccess.ConfigFileFolder, WikiHelpFileName);
            if (System.IO.File.Exists(wikiHelpFile))
            {
                WikiHelpPlugin.HelpManager.Instance.Load(wikiHelpFile);
            }
        }

        /// <summary>
        /// The main dock panel, where the WinForms panels are shown, with the level view as its
        /// document; it becomes the framework's MainDockPanel, the level view its RenderForm and
        /// Viewport. Must run before the plugins start.
        /// </summary>
        public static DockPanel CreateMainDockPanel()
        {
            DockPanel dockPanel = new DockPanel();
            dockPanel.Dock = DockStyle.Fill;
            dockPanel.DocumentStyle = DocumentStyle.DockingWindow;
            dockPanel.Theme = new VS2015LightTheme();
            ToolFramework.Instance.MainDockPanel = dockPanel;

            LevelView levelView = new LevelView();
            ToolFramework.Instance.RenderForm = levelView;
            ToolFramework.Instance.Viewport = levelView.Viewport;
            levelView.Show(dockPanel, DockState.Document);
            return dockPanel;
        }

        /// <summary>
        /// The resource preview: one panel, following the editor's selection, that the dock
        /// buttons of the Resources dialog and the root template panel dock in the main dock
        /// panel.
        /// </summary>
        public static DortaLor.PreviewService CreatePreviewService()
        {
            DortaLor.PreviewService previewService = new DortaLor.PreviewService();
            previewService.PreviewPanel = new DortaLor.PreviewPanelBasic();
            return previewService;
        }

        /// <summary>
        /// The Options menu's Save Layout and Load Layout, made as ToolFramework.Setup makes them:
        /// each has every service save or load its layout (the panel service its panels').
        /// </summary>
        public static ToolStripMenuItem[] CreateLayoutMenuItems()
        {
            ToolStripMenuItem saveLayout = new ToolStripMenuItem();
            saveLayout.Name = "SaveLayout";
            saveLayout.Text = "Save Layout";
            saveLayout.Click += new System.EventHandler(ToolFramework.Instance.ServiceManagerInstance.SaveLayout);

            ToolStripMenuItem loadLayout = new ToolStripMenuItem();
            loadLayout.Name = "LoadLayout";
            loadLayout.Text = "Load Layout";
            loadLayout.Click += new System.EventHandler(ToolFramework.Instance.ServiceManagerInstance.LoadLayout);
            return new ToolStripMenuItem[] { saveLayout, loadLayout };
        }

        /// <summary>
        /// Once the plugins have started: the level view becomes the active frame and the game's
        /// window (whose size the camera maps clicks with), then the project picker shows (the
        /// "project" argument naming a known project skips it) and the chosen project loads.
        /// Closing the picker leaves the editor without a project.
        /// </summary>
        public static void OpenProject(PluginService pluginService)
        {
            pluginService.GetPlugin<DortaLor.FrameworkPlugin>().ActiveFrame = (IFrame)ToolFramework.Instance.RenderForm;
            ToolFramework.Instance.Game.SetWindowHandle(ToolFramework.Instance.RenderForm.Handle);

            DortaLor.ProjectPlugin projectPlugin = pluginService.GetPlugin<DortaLor.ProjectPlugin>();
            if (projectPlugin.OpenRequest(true))
            {
                projectPlugin.HandleRequest();
            }
        }
    }
}
