/*
 * Editor page for the objective container, showing objectives in the shared data-grid page. Adding
 * and removing rows updates both the data model's keyed Items and the view model's Items
 * collection, with the model always changed first. Reload and save call the project model's
 * objective-definition methods, and HasChanges gates whether a save writes anything.
 */
using Journal.JournalEditor.MVVM.ViewModels.Editor.Filtering;
using Journal.JournalEditor.MVVM.ViewModels.Journal.Objective;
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
    [ModelType(typeof(JournalObjectiveContainer))]
    public sealed class JournalObjectivePage : JournalAbstractDGPage
    {
        #region PROPERTIES
        public JournalObjectiveContainer Item { get; }

        public override JournalProject Project => Item.Owner;
        
        /// <summary>
        /// Assigned once in the constructor, for the JournalObjective view-model type, which is the
        /// type the filters are created for.
        /// </summary>
        public override JournalDGFilterContainer FilterContainer { get; }

        public ICommand RemoveRowCommand
        {
            get
            {
                return new DelegateCommand(obj => {
                    if (obj is JournalObjective objective) {
                        // The key is removed from the model first. Only a successful model removal
                        // lets the row leave Items, so an objective unknown to the model remains
                        // visible.
                        if (Item.Model.Items.Remove(objective.ObjectiveID.Key)) {
                            if (!Item.Items.Remove(objective)) {
                                // The model has already lost the entry here while the grid row
                                // stays; the error is all that reports the mismatch.
                                ToolFramework.Instance.MessageService.PostErrorMessage(string.Format("[JournalObjectivePage] Something went wrong while deleting objective {0}!", objective.ObjectiveID.Key));
                                return;
                            }
                        } else {
                            ToolFramework.Instance.MessageService.PostErrorMessage(string.Format("[JournalObjectivePage] Failed to delete objective {0}! It does not exist in the DataModel!", objective.ObjectiveID.Key));
                            return;
                        }
                    } else {
                        ToolFramework.Instance.MessageService.PostErrorMessage("[JournalObjectivePage] RemoveRowCommand invoked with an invalid parameter!");
                    }
                });
            }
        }

        public ICommand AddRowCommand
        {
            get
            {
                return new DelegateCommand(obj => {
                    // The new model takes NextObjectiveIndex from the container model before its
                    // ID is chosen.
                    var objectiveModel = new EoCPlugin.JournalDataModel.JournalObjective(Item.Model.NextObjectiveIndex, Item.Model);

                    var objectiveID = string.Empty;
                    // Probes NewObjective_000 through NewObjective_999 and keeps the first key the
                    // model lacks. If every candidate exists, the ID is left as the constructor
                    // set it, and AddObjective decides whether the add goes through.
                    for (uint i = 0; i < 1000U; ++i) {
                        objectiveID = string.Format("NewObjective_{0}", i.ToString("D3"));
                        if (!Item.Model.Items.ContainsKey(objectiveID)) {
                            objectiveModel.ObjectiveID.Value = objectiveID;
                            break;
                        }
                    }

                    if (!Item.Model.AddObjective(objectiveModel)) {
                        ToolFramework.Instance.MessageService.PostErrorMessage("[JournalObjectivePage] Failed to add a new objective! Are all placeholder keys in use?");
                        return;
                    }

                    // The row is built only after the model accepts the objective. Selecting it
                    // goes through the SelectedItem setter, which clears a search highlight owned
                    // by another row.
                    var objectiveVM = new JournalObjective(Item, objectiveModel);
                    Item.Items.Add(objectiveVM);
                    SelectedItem = objectiveVM;
                });
            }
        }
        #endregion

        #region CONSTRUCTION
        public JournalObjectivePage(JournalPageContainer owner, JournalObjectiveContainer item) : base(owner, item)
        {
            Item = item;
            FilterContainer = new JournalDGFilterContainer(this, typeof(JournalObjective));
        }
        #endregion

        #region ABSTRACT IMPLEMENTIONS
        protected override bool DoReloadDocument()
        {
            // Definitions reload in the model before the container view model reloads from them.
            // HasChanges is cleared whatever the model reports, and the model's result is
            // returned.
            var result = Item.Owner.Model.ReloadObjectiveDefinitions();
            Item.Reload();
            HasChanges = false;
            return result;
        }
        public override bool SaveDocument()
        {
            // An unmodified page reports success without saving. If the save fails, HasChanges
            // stays true.
            if (!HasChanges) {
                return true;
            }

            if (Item.Owner.Model.SaveObjectiveDefinitions()) {
                HasChanges = false;
                return true;
            }

            return false;
        }
        #endregion
    }
}
