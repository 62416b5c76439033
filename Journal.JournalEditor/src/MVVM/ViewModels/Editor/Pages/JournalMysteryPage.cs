/*
 * Editor page for the mystery container, showing mysteries in the shared data-grid page. Its add
 * and remove commands keep the data model's keyed Items and the view model's Items collection in
 * step, and both change the model first. Saving and reloading go through the project model's
 * mystery definitions, and HasChanges decides whether a save writes anything.
 */
using Journal.JournalEditor.MVVM.ViewModels.Editor.Filtering;
using Journal.JournalEditor.MVVM.ViewModels.Journal.Mystery;
using Journal.JournalEditor.MVVM.ViewModels.Project;
using Journal.JournalEditor.MVVM.ViewModels.Types;
using Journal.JournalEditor.MVVM.Views.Project;
using BelraLor.Attributes;
using BelraLor.Commands;
using AlnoTix;
using Microsoft.Win32;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Journal.JournalEditor.MVVM.ViewModels.Editor.Pages
{
    [ModelType(typeof(JournalMysteryContainer))]
    public sealed class JournalMysteryPage : JournalAbstractDGPage
    {
        #region PROPERTIES
        public JournalMysteryContainer Item { get; }

        public override JournalProject Project => Item.Owner;
        
        /// <summary>
        /// Set once in the constructor and built for the JournalMystery view-model type, which is
        /// the type the filters are created for.
        /// </summary>
        public override JournalDGFilterContainer FilterContainer { get; }

        public ICommand RemoveRowCommand
        {
            get
            {
                return new DelegateCommand(obj => {
                    if (obj is JournalMystery mystery) {
                        // The model entry is removed by its key first. The view model is removed
                        // only when that succeeds, so a mystery missing from the model stays in
                        // the grid.
                        if (Item.Model.Items.Remove(mystery.MysteryID.Key)) {
                            if (!Item.Items.Remove(mystery)) {
                                // At this point the model entry is already gone while the row
                                // remains; the error message is the only signal of the mismatch.
                                ToolFramework.Instance.MessageService.PostErrorMessage(string.Format("[JournalMysteryPage] Something went wrong while deleting mystery {0}!", mystery.MysteryID.Key));
                                return;
                            }
                        } else {
                            ToolFramework.Instance.MessageService.PostErrorMessage(string.Format("[JournalMysteryPage] Failed to delete mystery {0}! It does not exist in the DataModel!", mystery.MysteryID.Key));
                            return;
                        }
                    } else {
                        ToolFramework.Instance.MessageService.PostErrorMessage("[JournalMysteryPage] RemoveRowCommand invoked with an invalid parameter!");
                    }
                });
            }
        }

        public ICommand AddRowCommand
        {
            get
            {
                return new DelegateCommand(obj => {
                    // The model takes the container model's next index before any ID is chosen.
                    var mysteryModel = new EoCPlugin.JournalDataModel.JournalMystery(Item.Model.NextMysteryIndex, Item.Model);

                    var mysteryID = string.Empty;
                    // Tries NewMystery_000 through NewMystery_999 ("D3" pads to three digits) and
                    // takes the first key not already in the model. If all 1000 keys are taken,
                    // the ID stays as the constructor left it, and AddMystery's result decides the
                    // outcome.
                    for (uint i = 0; i < 1000U; ++i) {
                        mysteryID = string.Format("NewMystery_{0}", i.ToString("D3"));
                        if (!Item.Model.Items.ContainsKey(mysteryID)) {
                            mysteryModel.MysteryID.Value = mysteryID;
                            break;
                        }
                    }

                    if (!Item.Model.AddMystery(mysteryModel)) {
                        ToolFramework.Instance.MessageService.PostErrorMessage("[JournalMysteryPage] Failed to add a new mystery! Are all placeholder keys in use?");
                        return;
                    }

                    // The view model is created only after the model has accepted the mystery. It
                    // is then added and selected, which also drops any search highlight on another
                    // row.
                    var mysteryVM = new JournalMystery(Item, mysteryModel);
                    Item.Items.Add(mysteryVM);
                    SelectedItem = mysteryVM;
                });
            }
        }
        #endregion

        #region CONSTRUCTION
        public JournalMysteryPage(JournalPageContainer owner, JournalMysteryContainer item) : base(owner, item)
        {
            Item = item;
            FilterContainer = new JournalDGFilterContainer(this, typeof(JournalMystery));
        }
        #endregion

        #region ABSTRACT IMPLEMENTIONS
        protected override bool DoReloadDocument()
        {
            // The model reloads before Item.Reload, so the container rebuilds from fresh
            // definitions. HasChanges is cleared even when the model reports a failed reload, and
            // that result is returned.
            var result = Item.Owner.Model.ReloadMysteryDefinitions();
            Item.Reload();
            HasChanges = false;
            return result;
        }
        public override bool SaveDocument()
        {
            // With nothing to write, the save counts as a success. A failed save leaves HasChanges
            // set, so the page still counts as modified.
            if (!HasChanges) {
                return true;
            }

            if (Item.Owner.Model.SaveMysteryDefinitions()) {
                HasChanges = false;
                return true;
            }

            return false;
        }
        #endregion
    }
}
