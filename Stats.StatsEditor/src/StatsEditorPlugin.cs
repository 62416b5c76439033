/*
 * Plugs the stats editor into the host tool. Start resolves the data file paths, adds a toolbar
 * button, and subscribes to events from the EoC and project plugins. Stop undoes those
 * subscriptions and saves the layout. The editor window is built lazily in ShowEditorForm on first
 * request, which is also when settings and layout are loaded. On project import, the
 * classic-format enumerations and definitions are swapped in to convert the mod's stats, and the
 * new-format data is restored afterwards. The window and its view model are kept in two fields
 * that stay null until the window is first created.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using System.Xml.Linq;
using EditorFramework.MVVM.ViewModels;
using EoCPlugin;
using BelraLor.Commands;
using BelraLor.IO;
using DortaLor;
using AlnoTix;
using Stats.StatsDataModel.Stats.Definitions;
using Path = BelraLor.Path;
using File = BelraLor.IO.File;
using Directory = BelraLor.IO.Directory;
using FileAccess = System.IO.FileAccess;
using MessageBox = System.Windows.Forms.MessageBox;
using ProjectPlugin = DortaLor.ProjectPlugin;
using Stats.StatsDataModel.Stats.Types.Enumeration;
using Stats.StatsEditor.Forms;
using Stats.StatsEditor.MVVM.ViewModels;
using Stats.StatsEditor.Properties;
using UiLibrary;

namespace Stats.StatsEditor
{
    public sealed class StatsEditorPlugin : IPlugin
    {
        /// <summary>
        /// Null before the first successful ShowEditorForm and again after OnGameExits. Callers
        /// guard against that.
        /// </summary>
        private StatsEditorWindow StatsEditorWindow;
        private StatEditorViewModel StatEditorViewModel;

        #region Plugin methods

        /// <summary>
        /// Nothing to set up here; all work happens in Start.
        /// </summary>
        public override bool Init()
        {
            return true;
        }

        /// <summary>
        /// Paths are resolved before the toolbar button exists, so opening the editor never uses
        /// unset paths.
        /// </summary>
        public override bool Start()
        {
            try
            {
                InitializePaths();

                RegisterEditor();

                // Either plugin may be absent; the editor still starts without the matching
                // subscriptions.
                var eocPlugin = MacrosHelper.GetPlugin<EoCPluginClass>();
                if (eocPlugin != null)
                {
                    eocPlugin.OpenStatsObjectInEditor += EoCPluginOpenStatsObjectInEditor;
                }

                var projectPlugin = MacrosHelper.GetPlugin<ProjectPlugin>();
                if (projectPlugin != null)
                {
                    projectPlugin.ProjectCreated += ProjectPluginOnProjectCreated;
                    projectPlugin.ProjectImported += ProjectPluginOnProjectImported;
                }
            }
            catch (Exception exc)
            {
                // Any failure during start-up is shown in a message box and reported as a failed
                // start. Subscriptions made before the failure remain in place.
                MessageBox.Show(exc.Message, "[StatsEditor] Error during editor start");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Unsubscribes from the same plugins Start subscribed to.
        /// </summary>
        public override bool Stop()
        {
            var eocPlugin = MacrosHelper.GetPlugin<EoCPluginClass>();
            if (eocPlugin != null)
            {
                eocPlugin.OpenStatsObjectInEditor -= EoCPluginOpenStatsObjectInEditor;
            }

            var projectPlugin = MacrosHelper.GetPlugin<ProjectPlugin>();
            if(projectPlugin != null)
            {
                projectPlugin.ProjectCreated -= ProjectPluginOnProjectCreated;
                projectPlugin.ProjectImported -= ProjectPluginOnProjectImported;
            }

            try
            {
                // A failed layout save is only posted as an error, so Stop still reports success.
                LayoutManager.Instance.Save();
            }
            catch (Exception exc)
            {
                ToolFramework.Instance.MessageService?.PostErrorMessage($"[StatsEditor] Error happened during editor's layout saving. Detailed error message:\n{exc.Message}\n\nStack trace:\n{exc.StackTrace}");
            }
            return true;
        }

        /// <summary>
        /// The window is closed and the field cleared, so the next ShowEditorForm builds a new
        /// window and reloads settings and layout.
        /// </summary>
        public override void OnGameExits(object sender, EventArgs args)
        {
            if (StatsEditorWindow != null)
            {
                StatsEditorWindow.HideOnClose = false;
                StatsEditorWindow.Close();
                StatsEditorWindow = null;
            }
        }

        /// <summary>
        /// Does nothing until the window has been created.
        /// </summary>
        public override void EnableUI()
        {
            if (StatsEditorWindow != null)
            {
                StatsEditorWindow.IsEnabled = true;
            }
        }

        public override void DisableUI()
        {
            if (StatsEditorWindow != null)
            {
                StatsEditorWindow.IsEnabled = false;
            }
        }

        /// <summary>
        /// The view model is null until the window has been created, and then there is nothing to
        /// reload.
        /// </summary>
        public override void OnModuleLoaded(object sender, EventArgs e)
        {
            StatEditorViewModel?.ReloadProjects();
        }

        #endregion

        #region Methods

        //Register in the tool bar
        private void RegisterEditor()
        {
            // Creates the "Stats Editor" toolbar button in the Editors group. Its command ignores
            // the parameter and always calls ShowEditorForm.
            var toolButtonViewModel = new ToolButtonViewModel();
            toolButtonViewModel.SetImageSource(Properties.Resources.StatsEditor);
            toolButtonViewModel.ToolTipText = "Stats Editor";
            toolButtonViewModel.Command = new DelegateCommand(a => { ShowEditorForm(); });
            MacrosHelper.GetService<ToolBarService>().AddItem(toolButtonViewModel, "Editors");
        }

        /// <summary>
        /// The caller must ensure the window exists, since the field is null before the first
        /// ShowEditorForm.
        /// </summary>
        public void FocusWindow()
        {
            StatsEditorWindow.Focus();
        }

        //Create stats editor form
        private void ShowEditorForm()
        {
            // Setup runs only while no window exists. If an earlier attempt failed and left the
            // window null, the next call tries again from the start.
            if (StatsEditorWindow == null)
            {
                // load settings
                try
                {
                    // Without settings the editor has no enumerations or definitions, so a failure
                    // here stops the window from being created.
                    SettingsManager.Instance.Load();
                }
                catch (Exception exc)
                {
                    ToolFramework.Instance.MessageService?.PostErrorMessage($"[StatsEditor] Error happened during editor's settings loading. Detailed error message:\n{exc.Message}\n\nStack trace:\n{exc.StackTrace}");
                    return;
                }

                // load layout
                try
                {
                    // A layout failure is only reported; the window is still created with whatever
                    // layout state resulted.
                    LayoutManager.Instance.Load();
                    LayoutManager.Instance.ApplyActivePresets();
                }
                catch (Exception exc)
                {
                    ToolFramework.Instance.MessageService?.PostErrorMessage($"[StatsEditor] Error happened during editor's layout loading. Detailed error message:\n{exc.Message}\n\nStack trace:\n{exc.StackTrace}");
                }
                try
                {
                    // If construction fails, the method returns while the window field is still
                    // null.
                    StatEditorViewModel = new StatEditorViewModel();
                    StatsEditorWindow = new StatsEditorWindow
                    {
                        DataContext = StatEditorViewModel
                    };
                }
                catch (Exception exc)
                {
                    ToolFramework.Instance.MessageService?.PostErrorMessage($"[StatsEditor] Error happened during editor's form creation. Detailed error message:\n{exc.Message}\n\nStack trace:\n{exc.StackTrace}");
                    return;
                }
            }

            //Hide or Show
            if (StatsEditorWindow.WindowState == WindowState.Minimized)
                StatsEditorWindow.RestorePrevWindowState();
            // Shows the window when it was hidden or never shown.
            if (StatsEditorWindow.Visibility != Visibility.Visible)
                StatsEditorWindow.ShowAllWindows();

            //Focus
            StatsEditorWindow.Activate();
        }

        /// <summary>
        /// Validate and correct pathes
        /// </summary>
        private void InitializePaths()
        {
            // Every data file lives under the editor data path, in Config\Stats.
            string statsEditorFolder = Path.Combine(ToolFramework.Instance.EditorDataPath, "Config\\Stats");
            string enumerationsPath = Path.Combine(statsEditorFolder, "Enumerations.xml");
            string enumerationsClassicPath = Path.Combine(statsEditorFolder, "EnumerationsClassic.xml");
            string statObjectDefinitionsPath = Path.Combine(statsEditorFolder, "StatObjectDefinitions.sod");
            string statObjectDefinitionsClassicPath = Path.Combine(statsEditorFolder, "StatObjectDefinitionsClassic.sod");
            string statsEditorTableLayoutPath = "StatsEditorTableLayout.xml";

            // A missing folder only produces a warning; the file checks below still run.
            if (String.IsNullOrEmpty(statsEditorFolder) || !Directory.Exists(statsEditorFolder))
            {
                MacrosHelper.GetMessageService().PostWarningMessage(String.Format("Stats editor folder {0} doesn't exist.", statsEditorFolder));
            }

            if (!File.Exists(enumerationsPath))
            {
                MacrosHelper.GetMessageService().PostWarningMessage(String.Format("Enumerations file {0} doesn't exist.", enumerationsPath));
            }
            else
            {
                // Each path property is set only when its file exists. Otherwise a warning is
                // posted and the property keeps its previous value, which is null on the first
                // run.
                SettingsManager.Instance.EnumerationsPath = enumerationsPath;
            }

            if (!File.Exists(enumerationsClassicPath))
            {
                MacrosHelper.GetMessageService().PostWarningMessage(String.Format("Enumerations file {0} doesn't exist.", enumerationsClassicPath));
            }
            else
            {
                SettingsManager.Instance.EnumerationsClassicPath = enumerationsClassicPath;
            }

            if (!File.Exists(statObjectDefinitionsPath))
            {
                MacrosHelper.GetMessageService().PostWarningMessage(String.Format("pathToStatObjectDefinitions file {0} doesn't exist.", statObjectDefinitionsPath));
            }
            else
            {
                SettingsManager.Instance.StatObjectDefinitionsPath = statObjectDefinitionsPath;
            }

            if (!File.Exists(statObjectDefinitionsClassicPath))
            {
                MacrosHelper.GetMessageService().PostWarningMessage(String.Format("pathToOldStatObjectDefinitions file {0} doesn't exist.", statObjectDefinitionsClassicPath));
            }
            else
            {
                SettingsManager.Instance.StatObjectDefinitionsClassicPath = statObjectDefinitionsClassicPath;
            }

            // Set without any existence check, as a bare file name. The presets folder path is
            // likewise set without a check.
            SettingsManager.Instance.StatObjectDefinitionLocalParametersPath = statsEditorTableLayoutPath;
            LayoutManager.Instance.PresetsPath = System.IO.Path.Combine(statsEditorFolder, "LayoutPresets");
        }

        private void EoCPluginOpenStatsObjectInEditor(object sender, OpenStatsObjectInEditorEventArgs args)
        {
            // Creates the window if needed, then restores, shows and activates it.
            ShowEditorForm();

            // ShowEditorForm leaves the window null when settings loading or window creation
            // failed; it has posted the error, and there is no editor to show the stat in.
            if (StatsEditorWindow != null)
                StatEditorViewModel.ShowStat(args.StatsObject);
        }

        private void ProjectPluginOnProjectCreated(object sender, EventArgs args)
        {
            StatEditorViewModel?.ReloadProjects();
        }

        /// <summary>
        /// Converts the imported project's stats from the classic format to the current one. It
        /// needs both classic files, and reports and skips the conversion when either is missing.
        /// </summary>
        private void ProjectPluginOnProjectImported(object sender, ProjectImportedEventArgs args)
        {
            if (!File.Exists(SettingsManager.Instance.EnumerationsClassicPath))
            {
                MessageBox.Show("Can't  convert stats during project import. EnumerationsClassic file can't be found.", "[ProjectImport] Error during project import");
                return;
            }
            if (!File.Exists(SettingsManager.Instance.StatObjectDefinitionsClassicPath))
            {
                MessageBox.Show("Can't  convert stats during project import. StatObjectDefinitionClassic file can't be found.", "[ProjectImport] Error during project import");
                return;
            }

            // The current-format files are reloaded first, so the captured container holds
            // definitions read from disk and not in-memory edits.
            SettingsManager.Instance.ReloadEnumerations();
            SettingsManager.Instance.ReloadDefinition();

            // The exporter keeps the new-format container while the manager is switched to the
            // classic one.
            StatsDefinition statsDefinition = new StatsDefinition
            {
                Container = StatObjectDefinitionManager.Instance.Container
            };

            // Replaced with an empty container, so the classic definitions load into a fresh one
            // instead of mixing with the new ones.
            StatObjectDefinitionManager.Instance.Container = new StatObjectDefinitionContainer();

            try
            {
                // The classic enumerations replace the current ones while the classic stats are
                // read.
                EnumerationManager.Instance.Load(XDocument.Load(SettingsManager.Instance.EnumerationsClassicPath).Root);

                using (FileStream statObjectDefinitionFile = File.Open(SettingsManager.Instance.StatObjectDefinitionsClassicPath, FileMode.Open, FileAccess.Read))
                {
                    StatObjectDefinitionManager.Instance.Load(XDocument.Load(statObjectDefinitionFile).Root);
                }

                DefinitionExporter myDefinitionExporter = new DefinitionExporter(statsDefinition);
                // Converts the stats found in the mod's Stats folder and saves the results.
                var createdStats = myDefinitionExporter.GetStatsForNewDefinition(Path.Combine(args.ProjectEditorModFolder, "Stats"));
                myDefinitionExporter.SaveConvertedStats(createdStats);
            }
            catch (Exception exc)
            {
                // Conversion errors are shown to the user, not thrown, so import handling
                // continues.
                MessageBox.Show(exc.Message, "[ProjectImport] Error during project import");
            }
            finally
            {
                // Restore the new-format enumerations and definitions so the editor works on current
                // data afterwards, also when the conversion failed.
                SettingsManager.Instance.ReloadEnumerations();
                SettingsManager.Instance.ReloadDefinition();
            }
        }

        #endregion

    }
}
