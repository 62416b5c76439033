/*
 * Main stats editor view model: it keeps the collection of open document view models and the
 * active one, and exposes edit, undo, open and export commands that act on whichever document is
 * active. The open commands, ShowStat and the document manager's show requests all end in
 * AddDocument, which reuses or creates a view model and makes it active. Setting ActiveDocument
 * moves the modified-status subscription and points the find panel, the filter panel and the
 * save-and-export command at the new document. Export settings live in the shared user config, and
 * the project-wide export opens every item of the chosen projects, saving and exporting each one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;
using EoCPlugin;
using DortaLor;
using BelraLor.Commands;
using WikiHelpPlugin;
using AlnoTix;
using Stats.StatsDataModel.Project;
using Stats.StatsTranslatedStringsExporter;
using Stats.StatsEditor.Documents;
using Stats.StatsEditor.Forms;
using UiLibrary;
using BelraLor;
using UiLibrary.Documents;
using Stats.StatsEditor.MVVM.ViewModels.Documents;
using Stats.StatsEditor.MVVM.ViewModels.Find;
using Stats.StatsEditor.MVVM.ViewModels.Filter;
using Stats.StatsEditor.MVVM.ViewModels.StatsBrowser;
using Stats.StatsEditor.MVVM.ViewModels.StatsBrowser.Project;
using Stats.StatsDataModel.Stats.Filter;
using Stats.StatsDataModel.Stats.Filter.Operator;
using Stats.StatsDataModel.Stats.Definitions.Fields;

namespace Stats.StatsEditor.MVVM.ViewModels
{
    public sealed class StatEditorViewModel : AbstractViewModel
    {
        /// <summary>
        /// Joined with a space to the active document's next undo or redo step name; see
        /// UndoCommandName.
        /// </summary>
        private const string UndoCommandPrefix = "Undo";
        private const string RedoCommandPrefix = "Redo";

        #region Document

        private BaseStatsDocumentViewModel activeDocument;
        public BaseStatsDocumentViewModel ActiveDocument
        {
            get { return activeDocument; }
            set
            {
                // Assigning the same instance does nothing; a different one runs
                // OnActiveDocumentChanged with the old and new values before the view is notified.
                if (value != activeDocument)
                {
                    var prevDoc = activeDocument;
                    activeDocument = value;
                    OnActiveDocumentChanged(prevDoc, activeDocument);
                    OnPropertyChanged("ActiveDocument");
                }
            }
        }

        /// <summary>
        /// Fixed list built once in the constructor, holding the filter, browser and find panels in
        /// that order.
        /// </summary>
        public List<DockPanelViewModel> PanelViewModels { get; }

        /// <summary>
        /// Reads and writes the shared user config directly with no local copy; only this setter
        /// raises the change notification.
        /// </summary>
        public bool AutoReloadStats
        {
            get { return SettingsManager.Instance.UserConfig.AutoReloadStats; }
            set
            {
                if (value != SettingsManager.Instance.UserConfig.AutoReloadStats)
                {
                    SettingsManager.Instance.UserConfig.AutoReloadStats = value;
                    OnPropertyChanged("AutoReloadStats");
                }
            }
        }

        public bool CopyFieldNames
        {
            get { return SettingsManager.Instance.UserConfig.CopyFieldNames; }
            set
            {
                if (value != SettingsManager.Instance.UserConfig.CopyFieldNames)
                {
                    SettingsManager.Instance.UserConfig.CopyFieldNames = value;
                    OnPropertyChanged("CopyFieldNames");
                }
            }
        }

        public string UndoCommandName
        {
            // With no active document the null-conditional gives null, which string.Format writes
            // as empty, so the text is "Undo " with a trailing space; with a step named Delete it
            // reads "Undo Delete".
            get { return string.Format("{0} {1}", UndoCommandPrefix, ActiveDocument?.Document.Commands.UndoCommandName); }
        }

        public string RedoCommandName
        {
            get { return string.Format("{0} {1}", RedoCommandPrefix, ActiveDocument?.Document.Commands.RedoCommandName); }
        }

        public ProjectManagerViewModel BrowserViewModel { get; }

        private ICommand saveAndExportCommand;
        /// <summary>
        /// Copied from the active document view model on each switch, so the binding follows the
        /// active document and is null when none is active.
        /// </summary>
        public ICommand SaveAndExportCommand
        {
            get { return saveAndExportCommand; }
            private set
            {
                if (value != saveAndExportCommand)
                {
                    saveAndExportCommand = value;
                    OnPropertyChanged("SaveAndExportCommand");
                }
            }
        }

        #endregion

        #region Command

        /// <summary>
        /// Each get builds a new DelegateCommand; the CanExecute lambdas read ActiveDocument when
        /// queried, so they follow document switches without being rebuilt.
        /// </summary>
        public ICommand ExportCommand
        {
            get { return new DelegateCommand(Export, obj => ActiveDocument != null); }
        }

        public ICommand ExportTranslatedStringsCommand
        {
            get { return new DelegateCommand(ExportTranslatedStrings, obj => ActiveDocument != null); }
        }

        public ICommand OpenCommand
        {
            get { return new DelegateCommand(Open); }
        }

        public ICommand ShowHelpCommand
        {
            get { return new DelegateCommand(ShowHelp); }
        }

        public ICommand AddCommand
        {
            get
            {
                return new DelegateCommand(obj => ActiveDocument?.Document.AddNew(),
                    obj => ActiveDocument != null);
            }
        }

        public ICommand ExportProjectStatsPopupCommand
        {
            get
            {
                return new DelegateCommand(ExportProjectStatsPopup);
            }
        }

        public ICommand ExportProjectStatsCommand
        {
            get { return new DelegateCommand(ExportAllStats); }
        }

        /// <summary>
        /// Read by ExportAllStats to decide whether the active mod's dependent modules are exported
        /// along with it.
        /// </summary>
        public bool ExportProjectStatsIncludeDependencies
        {
            get { return SettingsManager.Instance.UserConfig.ExportDependentProjectsStats; }
            set
            {
                if (value != SettingsManager.Instance.UserConfig.ExportDependentProjectsStats)
                {
                    SettingsManager.Instance.UserConfig.ExportDependentProjectsStats = value;
                    OnPropertyChanged("ExportProjectStatsIncludeDependencies");
                }
            }
        }

        public ICommand InsertCommand
        {
            get
            {
                // The null-coalescing to false keeps the command disabled while no document is
                // open.
                return new DelegateCommand(obj => ActiveDocument?.Document.InsertNewBefore(1),
                    obj => ActiveDocument?.Document.CanInsert() ?? false);
            }
        }

        public ICommand FindCommand
        {
            get
            {
                // Enabled only while the find panel is enabled, which OnActiveDocumentChanged sets
                // only for stats documents; the command parameter is passed straight to
                // ChangeVisibility.
                return new DelegateCommand(obj => FindViewModel.ChangeVisibility(obj), obj => FindViewModel.IsEnabled);
            }
        }

        public ICommand CopyCommand
        {
            get { return new DelegateCommand(obj => ActiveDocument?.Document.CopySelected(), obj => ActiveDocument?.Document.CanCopy() ?? false); }
        }

        public ICommand PasteCommand
        {
            get { return new DelegateCommand(obj => ActiveDocument?.Document.Paste(), obj => ActiveDocument?.Document.CanPaste() ?? false); }
        }

        public ICommand CutCommand
        {
            get { return new DelegateCommand(obj => ActiveDocument?.Document.CutSelected(), obj => ActiveDocument?.Document.CanCut() ?? false); }
        }

        public ICommand UndoCommand
        {
            get { return new DelegateCommand(obj => ActiveDocument?.Document.Commands.Undo(), obj => ActiveDocument?.Document.Commands.CanUndo ?? false); }
        }

        public ICommand RedoCommand
        {
            get { return new DelegateCommand(obj => ActiveDocument?.Document.Commands.Redo(), obj => ActiveDocument?.Document.Commands.CanRedo ?? false); }
        }

        public ICommand OpenDefinitionCommand
        {
            get { return new DelegateCommand(OpenDefinition); }
        }

        public ICommand OpenEnumerationsCommand
        {
            get { return new DelegateCommand(OpenEnumerations); }
        }

        #endregion
        #region Event Handler

        /// <summary>
        /// Moving the ModifiedStatusChanged handler from the previous document to the new one means
        /// only the active document refreshes the undo and redo labels, and the old document no
        /// longer calls back here.
        /// </summary>
        private void OnActiveDocumentChanged(BaseStatsDocumentViewModel prevDocumentVm, BaseStatsDocumentViewModel nextDocumentVm)
        {
            if (prevDocumentVm != null)
            {
                prevDocumentVm.Document.ModifiedStatusChanged -= ActiveDocumentOnModifiedStatusChanged;
            }

            if (nextDocumentVm != null)
            {
                nextDocumentVm.Document.ModifiedStatusChanged += ActiveDocumentOnModifiedStatusChanged;
            }

            // The as-casts leave the find and filter panels with no document when the active one
            // is not a StatsDocument.
            FindViewModel.ActiveDocument = nextDocumentVm?.Document as StatsDocument;
            FilterViewModel.ActiveDocument = nextDocumentVm?.Document as StatsDocument;
            // Update save-n-export              
            SaveAndExportCommand = nextDocumentVm?.SaveAndExportCommand;
            FindViewModel.StatsViewModel = (nextDocumentVm as StatsDocumentViewModel)?.StatsViewModel;

            // ActiveDocument already equals nextDocumentVm here, because the setter assigns the
            // field before calling this method.
            if (ActiveDocument != null)
            {
                FindViewModel.IsEnabled = ActiveDocument.Document is StatsDocument;
            }
            else
            {
                FindViewModel.IsEnabled = false;
            }

            // Both labels depend on the active document, so they are re-raised after every switch,
            // including a switch to null.
            OnPropertyChanged("UndoCommandName");
            OnPropertyChanged("RedoCommandName");
        }

        /// <summary>
        /// Subscribed only on the active document; it re-raises both labels so they show that
        /// document's current undo and redo steps.
        /// </summary>
        private void ActiveDocumentOnModifiedStatusChanged(object sender, ModifiedStatusEventArgs modifiedStatusEventArgs)
        {
            OnPropertyChanged("UndoCommandName");
            OnPropertyChanged("RedoCommandName");
        }

        #endregion

        #region ViewModels range

        // Open documents
        public ObservableCollection<BaseStatsDocumentViewModel> Documents { get; } = new ObservableCollection<BaseStatsDocumentViewModel>();
        public FilterViewModel FilterViewModel { get; } = new FilterViewModel();
        // Find View
        public FindViewModel FindViewModel { get; } = new FindViewModel();

        #endregion

        #region Event Handlers

        /// <summary>
        /// Show requests go through AddDocument, so an already open document is only activated.
        /// </summary>
        private void OnShowDocumentRequested(object sender, StatsEditorDocumentManager.ShowDocumentEventArgs args)
        {
            AddDocument(args.Document);
        }

        private void OnDocumentRemoved(object sender, DocumentManagerEventArgs args)
        {
            // Remove from ViewModels
            Documents.Where(doc => doc.Document == args.WorkingDocument).ToList().ForEach(doc => Documents.Remove(doc));

            // ActiveDocument is cleared only once no view models remain; otherwise this handler
            // leaves it unchanged.
            if (Documents.Count <= 0 || Documents == null)
            {
                ActiveDocument = null;
            }
        }

        #endregion
        public StatEditorViewModel()
        {
            // The manager's initial directory is the default source path for users with developer
            // permissions and the regular source path for everyone else.
            StatsEditorDocumentManager.Instance.InitialDirectory = FileAccess.Instance.HasDeveloperPermissions()
                ? FrameworkPlugin.StatsEditorDefaultSourcePath
                : FrameworkPlugin.StatsEditorSourcePath;
            // Removal and show events of the singleton manager are routed into the Documents
            // collection from here on.
            StatsEditorDocumentManager.Instance.DocumentWasRemoved += OnDocumentRemoved;
            StatsEditorDocumentManager.Instance.ShowDocumentRequested += OnShowDocumentRequested;

            // CanOpenProjectItem accepts only a ProjectItemViewModel, which is what lets
            // OpenProjectItem cast its parameter directly.
            BrowserViewModel = new ProjectManagerViewModel(new DelegateCommand(OpenProjectItem, CanOpenProjectItem));

            PanelViewModels = new List<DockPanelViewModel>
            {
                FilterViewModel,
                BrowserViewModel,
                FindViewModel
            };
        }

        private bool CanOpenProjectItem(object param)
        {
            return param is ProjectItemViewModel;
        }

        private void OpenProjectItem(object param)
        {
            OpenDocument(((ProjectItemViewModel)param).Path);
        }

        private void Open(object obj)
        {
            // Open existing stats file
            Document document = StatsEditorDocumentManager.Instance.OpenDocumentWithExtensions(StatsDocument.StatsFactory.FileExtension);
            if (document != null)
            {
                AddDocument(document as StatsDocument);
            }
        }

        private void OpenDefinition(object obj)
        {
            // The definitions and enumerations files are opened from paths fixed in settings
            // through the same OpenDocument route.
            OpenDocument(SettingsManager.Instance.StatObjectDefinitionsPath);
        }

        private void OpenEnumerations(object obj)
        {
            OpenDocument(SettingsManager.Instance.EnumerationsPath);
        }

        private void OpenDocument(string path)
        {
            var document = StatsEditorDocumentManager.Instance.OpenDocument(path);
            // A null result from the manager leaves the document list untouched.
            if (document != null)
            {
                AddDocument(document as BaseStatsDocument);
            }
        }

        private void AddDocument(BaseStatsDocument document)
        {
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }

            // Documents are matched by instance, so opening the same document twice reuses its
            // view model and only activates it; otherwise the document builds its own view model
            // through CreateViewModel.
            var documentViewModel = Documents.FirstOrDefault(doc => doc.Document == document);
            if (documentViewModel == null)
            {
                documentViewModel = document.CreateViewModel();
                Documents.Add(documentViewModel);
            }

            ActiveDocument = documentViewModel;
        }

        private void Export(object obj)
        {
            try
            {
                // Only a StatsDocument is exported, written to its own FileName; any other
                // document type is skipped without a message.
                var statDocument = ActiveDocument.Document as StatsDocument;

                if (statDocument != null)
                {
                    new StatsExporter(statDocument.Stats).Export(statDocument.FileName);

                    // The plugin reload runs only while the AutoReloadStats user setting is on.
                    if (SettingsManager.Instance.UserConfig.AutoReloadStats)
                    {
                        MacrosHelper.GetPlugin<EoCPluginClass>().ReloadStats();
                    }

                    // Remove save task only if all documents are not modified
                    if (statDocument.Manager.Documents.All(doc => !doc.IsModified))
                    {
                        statDocument.RemoveExportSaveTask();
                    }
                }
            }
            catch (Exception e)
            {
                ToolFramework.Instance.MessageService.PostErrorMessage(string.Format("[StatsEditor] Can not export active stats document\nDetailed error message: {0}\nStack trace: {1}", e.Message, e.StackTrace));
            }
        }

        private void ExportTranslatedStrings(object obj)
        {
            try
            {
                var statDocument = ActiveDocument.Document as StatsDocument;

                if (statDocument != null)
                {
                    // Strings are written into the translated string table container reached two
                    // Owner steps up from the stats.
                    new StatsTranslatedStringsExporter.StatsTranslatedStringsExporter(statDocument.Stats).Export(statDocument.Stats.Owner.Owner.TranslatedStringTableContainer);
                }
            }
            catch (Exception e)
            {
                ToolFramework.Instance.MessageService.PostErrorMessage(string.Format("[StatsEditor] Can not export active stats document's translated string tables\nDetailed error message: {0}\nStack trace: {1}", e.Message, e.StackTrace));
            }
        }

        private void ShowHelp(object obj)
        {
            var key = "StatsEditor";
            var helpManager = HelpManager.Instance;
            // Looks up the "StatsEditor" help entry and hands its Url to Process.Start; a missing
            // key does nothing.
            if (helpManager.Container.Items.ContainsKey(key))
            {
                Process.Start(helpManager.Container.Items[key].Url);
            }
        }

        public void ReloadProjects()
        {
            try
            {
                // Reload project
                ProjectManager.Instance.Reload();

                // close all stats document which are removed by reload
                var statsDocuments = StatsEditorDocumentManager.Instance.Documents.OfType<StatsDocument>().Where(doc => ProjectManager.Instance.Projects.Container.GetProjectForPath(doc.FileName) == null).ToList();
                foreach (var doc in statsDocuments)
                {
                    // Unmodified documents close directly; a modified one closes only when
                    // SuggestToSave returns true and otherwise stays open.
                    if (!doc.IsModified || StatsEditorDocumentManager.Instance.SuggestToSave(doc, false))
                    {
                        StatsEditorDocumentManager.Instance.CloseDocument(doc);
                    }
                }
            }
            catch (Exception exception)
            {
                ToolFramework.Instance.MessageService?.PostErrorMessage(string.Format("[StatsEditor] Error happened during project reloading. Detailed error message:\n{0}\n\nStack trace:\n{1}",
                    exception.Message, exception.StackTrace));
            }
        }

        /// <summary>
        /// Kept so ExportAllStats can close the dialog after exporting; only
        /// ExportProjectStatsPopup sets it.
        /// </summary>
        ExportStatsPopup exportStatsPopup { get; set; }

        public void ExportProjectStatsPopup(object obj)
        {
            exportStatsPopup = new ExportStatsPopup();
            // With this view model as DataContext, the modal dialog's bindings resolve against its
            // settings and commands.
            exportStatsPopup.DataContext = this;
            exportStatsPopup.ShowDialog();
        }

        public void ExportProjectStatsFromModule(List<MModule> modules)
        {
            HashSet<Project> usedProjects = new HashSet<Project>();
            foreach (var mod in modules)
            {
                // Each module's GUID leads to an available mod, and that mod's name to the project
                // with the same name; First throws when no project matches, and ExportAllStats
                // catches that. The HashSet drops repeats when several modules lead to one
                // project.
                var prj = ProjectManager.Instance.Projects.Container.ProjectList.First(Model => Model.Name == FrameworkPlugin.MModManager.GetAvailableModWithGUID(mod.GUID).Name);
                usedProjects.Add(prj);
            }

            foreach (var prj in usedProjects)
            {
                foreach (var categorie in prj.Container.Categories)
                {
                    foreach (var item in categorie.Value.Container.Items)
                    {
                        // Every item in every category of each chosen project is opened through
                        // the manager, then saved and exported.
                        var docu = StatsEditorDocumentManager.Instance.OpenDocument(item.Path) as StatsDocument;
                        docu.SaveDocumentAndExportStats();
                    }
                }
            }
        }
        public void ExportAllStats(object obj)
        {        
            try
            {
                var modules = new List<MModule>();
                // Dependent modules come first when the setting is on and the active mod's own
                // module is appended last, so with two dependencies the list holds three modules.
                if (SettingsManager.Instance.UserConfig.ExportDependentProjectsStats)
                {
                    modules = FrameworkPlugin.MModManager.ActiveMod.GetDependentModules();
                }
                modules.Add(FrameworkPlugin.MModManager.ActiveMod.GetActiveModModule());              
                ExportProjectStatsFromModule(modules);
            }
            catch (Exception e)
            {
                ToolFramework.Instance.MessageService.PostErrorMessage(string.Format("[StatsEditor] Can not export project stats\nDetailed error message: {0}\nStack trace: {1}", e.Message, e.StackTrace));
            }

            // The popup, if one was opened, is closed after the attempt whether the export
            // succeeded or failed.
            if (exportStatsPopup != null)
            {
                exportStatsPopup.Close();
            }
        }

        public void ShowStat(MStatsObject statsObject)
        {
            // Picks the project in the first browser root whose path's last segment equals
            // ModName, then the item in any of its categories whose Name equals the object's Type;
            // if either is missing the method returns without opening anything.
            var projectVM = BrowserViewModel.ProjectsRoot[0].Projects.FirstOrDefault(p => Path.GetFileName(p.Model.Path) == statsObject.ModName);
            var projectItemVM = projectVM?.ProjectCategories.SelectMany(category => category.Items).FirstOrDefault(item => item.Name == statsObject.Type);
            if (projectItemVM == null)
            {
                return;
            }

            var doc = StatsEditorDocumentManager.Instance.OpenDocument(projectItemVM.Path) as StatsDocument;
            if (doc != null)
            {
                // One condition: the first NameStatObjectFieldDefinition among the definitions,
                // compared with the EqualsOperator against statsObject.Name.
                var filter = new FilterCondition
                {
                    FilterText = statsObject.Name,
                    Criteria = new Criteria(doc.Stats.StatObjectDefinition.Container.Items.Values.First(definition => definition is NameStatObjectFieldDefinition)),
                    Operator = FilterCondition.AvailableOperatorList.First(opr => opr is EqualsOperator),
                };
                var filterSetModel = new global::Stats.StatsDataModel.Stats.Filter.Filter();
                filterSetModel.Conditions.Add(filter);

                // AddDocument makes the document active before ApplyFilter runs on it.
                AddDocument(doc);
                doc.ApplyFilter(filterSetModel);
            }
        }
    }
}
