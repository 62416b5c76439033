/*
 * Backs the Common tab of the Fix-o-matic window. Each command property wraps one method, and most
 * of those methods call the shared FixomaticHelper and then post "Done!" to the editor message
 * service. Text results go to the owning FixomaticViewModel's Output, and the two listing methods
 * also write that text to ListOutput.txt under the editor data path while a threaded progress bar
 * runs. FixVisualSets works on the current selection directly rather than through the helper.
 * Helper must be assigned before any helper-backed command runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;
using BelraLor;
using EoCPlugin;
using BelraLor.Commands;
using System.IO;
using DortaLor;
using AlnoTix;
using LSFrameworkPluginCSharp;
using System.Windows;

namespace EoCUI.FixPlugin.MVVM.ViewModels
{
    /// <summary>
    /// Logic behind arbitrary entity modification
    /// </summary>
    partial class CommonViewModel : AbstractViewModel
    {
        public string TabName { get; } = "Common";

        public FixomaticViewModel Owner { get; private set; }
        public FixomaticHelper Helper { get; set; }
        /// <summary>
        /// Each getter builds a new DelegateCommand on every read, and the command parameter is
        /// ignored.
        /// </summary>
        public ICommand FixVisualSetsForSelectionCommand { get { return new DelegateCommand((execute) => { FixVisualSets(); }); } }
        public ICommand LookupDestructibleItemsCommand { get { return new DelegateCommand((execute) => { LookupDestructibleItems(); }); } }
        public ICommand GenerateItemBoundsCommand { get { return new DelegateCommand((execute) => { GenerateItemBounds(); }); } }
        public ICommand ListTreasuseTablesCommand { get { return new DelegateCommand((execute) => { ListTreasureTables(); }); } }
        public ICommand ListOrphanedIconsCommand { get { return new DelegateCommand((execute) => { ListOrphanedIcons(); }); } }
        public ICommand ListCustomInstancesCommand { get { return new DelegateCommand((execute) => { ListCustomInstances(); }); } }
        public ICommand ForceSavePointSoundTriggersCommand { get { return new DelegateCommand((execute) => { ForceSavePointSoundTriggers(); }); } }

        public CommonViewModel(FixomaticViewModel owner)
        {
            Owner = owner;
        }

        /// <summary>
        /// For each selected character whose file opens with write rights, it first re-saves the
        /// root template's own VisualSetResource by loading it into a VisualSetEditorDialog and
        /// calling Save. It then runs the visual set indices type editor against the character.
        /// Selected objects that are not MCharacter are skipped. A file that fails to open is
        /// reported only once, tracked by failedToOpen, even when several selected characters share
        /// it.
        /// </summary>
        public void FixVisualSets()
        {
            IMessageService messageService = ToolFramework.Instance.MessageService;
            SelectionSet selectionSet = SelectionManager.Instance.CurrentSelection;
            List<string> failedToOpen = new List<string>();
            if (selectionSet != null && selectionSet.Count > 0)
            {
                foreach (var selectable in selectionSet)
                {
                    if (selectable is MCharacter character)
                    {
                        if (AlnoTix.FileAccess.Instance.OpenFile((BelraLor.Path)character.FileName, true) == EFileRights.Write)
                        {
                            // If the character owns a visual set fix that visual set first
                            if (character.IsRootTemplate() && !string.IsNullOrEmpty(character.VisualSetResourceID))
                            {
                                // new Guid throws FormatException if VisualSetResourceID is not a
                                // GUID string. A resource of any other type is skipped.
                                if (ResourceManager.Instance.GetResource(new Guid(character.VisualSetResourceID)) is VisualSetResource vs)
                                {
                                    VisualSetEditorDialog editVSDialog = new VisualSetEditorDialog(false, false);
                                    editVSDialog.SetData(new VisualSetEditorDialogData(vs, false));
                                    editVSDialog.Save();
                                }
                            }

                            // Edit the visual attachments
                            new MEoCVisualSetIndicesEditor().EditValue(new DummyTypeDescriptorContext(character), null, null);
                        }
                        else if (!failedToOpen.Contains(character.FileName))
                        {
                            failedToOpen.Add(character.FileName);
                            messageService.PostErrorMessage("Failed to open " + character.FileName + " for edit!");
                        }
                    }
                }
            }
            else
                messageService.PostErrorMessage("No objects selected!");
            // This is posted in every case, including after the "No objects selected!" error.
            messageService.PostInfoMessage("Done!");
        }

        /// <summary>
        /// Collects information about destructible items and the tresure tables they contain
        /// </summary>
        public void LookupDestructibleItems()
        {
            Owner.Output = Helper.LookupDestructibleItems();
            ToolFramework.Instance.MessageService.PostInfoMessage("Done!");
        }

        /// <summary>
        /// Generates missing proxies for item templates
        /// </summary>
        private void GenerateItemBounds()
        {
            Helper.GenerateItemBounds();
            ToolFramework.Instance.MessageService.PostInfoMessage("Done!");
        }

        /// <summary>
        /// Find icons in atlases that match no item templates
        /// </summary>
        private void ListOrphanedIcons()
        {
            ProgressBarWindowWrapper progressBar = ProgressBarWindow.CreateThreaded();

            progressBar.SetProgressValuePercentage(0.0f);

            // The callback's integer is divided by 200, so a reported 100 sets the bar to 0.5.
            string output = Helper.ListOrphanedIcons((int progress) =>
            {
                progressBar.SetProgressValuePercentage((float)progress / 200.0f);
            });

            // The path is concatenated without a separator, so EditorDataPath must already end in
            // one. ListCustomInstances writes the same file, so each run overwrites the other's
            // output.
            var listOutputPath = ToolFramework.Instance.EditorDataPath + "ListOutput.txt";
            var writeToFile = BelraLor.IO.File.CreateText((BelraLor.Path)listOutputPath);
            writeToFile.Write(output);
            writeToFile.Close();
            Owner.Output = output;

            IMessageService messageService = ToolFramework.Instance.MessageService;
            messageService.PostWarningMessage("[Fix-o-matic] Output written to " + listOutputPath);
            progressBar.Close();
            messageService.PostInfoMessage("Done!");
        }

        /// <summary>
        /// Find custom level-placed objects
        /// </summary>
        private void ListCustomInstances()
        {
            MModuleCacheManager moduleCache = MModuleCacheManager.Instance;

            ProgressBarWindowWrapper progressBar = ProgressBarWindow.CreateThreaded();
            progressBar.SetProgressValuePercentage(0.0f);

            // total comes from CountEntities before iteration starts. The bar shows counter over
            // total, so the 250th of 1000 entities shows 0.25. If no entity is visited, the
            // division never runs.
            int total = moduleCache.CountEntities(), progressCounter = 0;

            var listOutputPath = ToolFramework.Instance.EditorDataPath + "ListOutput.txt";
            // The file is created before the walk but is written only once the full text has been
            // built.
            var outputStream = BelraLor.IO.File.CreateText((BelraLor.Path)listOutputPath);

            var strBuilder = new StringBuilder();

            moduleCache.ForEachEntity(delegate (Entity entity)
            {
                // A null line means the entity is left out of the report.
                string line = Helper.ForCustomEntityCheck(entity);
                if (line != null)
                    strBuilder.AppendLine(line);

                progressBar.SetProgressValuePercentage((float)(++progressCounter) / (float)total);
            });

            Owner.Output = strBuilder.ToString();
            outputStream.Write(Owner.Output);
            outputStream.Close();

            progressBar.Close();

            IMessageService messageService = ToolFramework.Instance.MessageService;
            messageService.PostWarningMessage("[Fix-o-matic] Output written to " + listOutputPath);

            messageService.PostInfoMessage("Done!");
        }

        /// <summary>
        /// Sound triggers need to be reinitialized if their RTPC parameters are changed, or the triggers will be broken
        /// </summary>
        private void ForceSavePointSoundTriggers()
        {
            Helper.ForceSavePointSoundTriggers();
            ToolFramework.Instance.MessageService.PostInfoMessage("Done!");
        }
    }
}
