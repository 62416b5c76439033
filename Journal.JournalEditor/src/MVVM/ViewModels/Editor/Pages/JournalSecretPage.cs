/*
 * Runs a data-grid page for secrets, mirroring the model's keyed Items in the container's
 * view-model Items. Adding and removing rows go through the model first, and the view-model list
 * follows only when the model call succeeds. Failures are reported through the message service
 * instead of being thrown. Reload and save call the project model's secret definition routines and
 * reset HasChanges.
 */
using Journal.JournalEditor.MVVM.ViewModels.Editor.Filtering;
using Journal.JournalEditor.MVVM.ViewModels.Journal.Secret;
using Journal.JournalEditor.MVVM.ViewModels.Project;
using BelraLor.Attributes;
using BelraLor.Commands;
using AlnoTix;
using System.Diagnostics;
using System.Windows.Input;

namespace Journal.JournalEditor.MVVM.ViewModels.Editor.Pages
{
    [ModelType(typeof(JournalSecretContainer))]
    public sealed class JournalSecretPage : JournalAbstractDGPage
    {
        public JournalSecretContainer Item { get; }

        public override JournalProject Project { get { return Item.Owner; } }

        public override JournalDGFilterContainer FilterContainer { get; }

        /// <summary>
        /// Both commands and Project dereference Item, so it must not be null. Filtering is set up
        /// for JournalSecret rows.
        /// </summary>
        public JournalSecretPage(JournalPageContainer owner, JournalSecretContainer item)
            : base(owner, item)
        {
            Debug.Assert(item != null);

            Item = item;
            FilterContainer = new JournalDGFilterContainer(this, typeof(JournalSecret));
        }

        public ICommand RemoveRowCommand
        {
            get
            {
                // A new command is built on every read. Only a JournalSecret parameter is handled,
                // and it is removed from the model by its SecretID key before it is removed from
                // the view-model list.
                return new DelegateCommand((obj) =>
                {
                    var secret = obj as JournalSecret;
                    if (secret != null)
                    {
                        if (Item.Model.Items.Remove(secret.SecretID.Key))
                        {
                            // If this removal fails, the secret is already gone from the model and
                            // is not restored; an error is posted instead.
                            if (!Item.Items.Remove(secret))
                            {
                                ToolFramework.Instance.MessageService.PostErrorMessage(string.Format("[JournalSecretPage] Something went wrong while deleting secret {0}!", secret.SecretID.Key));
                            }
                        }
                        else
                        {
                            ToolFramework.Instance.MessageService.PostErrorMessage(string.Format("[JournalSecretPage] Failed to delete secret {0}! It does not exist in the DataModel!", secret.SecretID.Key));
                        }
                    }
                    else
                    {
                        ToolFramework.Instance.MessageService.PostErrorMessage("[JournalSecretPage] RemoveRowCommand invoked with an invalid parameter!");
                    }
                });
            }
        }

        public ICommand AddRowCommand
        {
            get
            {
                return new DelegateCommand((obj) =>
                {
                    var nextIndex = Item.Model.NextSecretIndex;
                    var model = new EoCPlugin.JournalDataModel.JournalSecret(nextIndex, Item.Model);

                    // Scans NewSecret_000 to NewSecret_999 for the first key not in the model. For
                    // example, with 000 and 001 in use, i = 2 yields "NewSecret_002". When none is
                    // free, SecretID keeps its constructor value.
                    for (uint i = 0; i < 1000; ++i)
                    {
                        var newKey = string.Format("NewSecret_{0}", i.ToString("D3"));
                        if (!Item.Model.Items.ContainsKey(newKey))
                        {
                            model.SecretID.Value = newKey;
                            break;
                        }
                    }

                    // Only when AddSecret accepts the model is the matching row added to the list
                    // and selected.
                    if (!Item.Model.AddSecret(model))
                    {
                        ToolFramework.Instance.MessageService.PostErrorMessage("[JournalSecretPage] Failed to add a new secret! Are all placeholder keys in use?");
                        return;
                    }
                    else
                    {
                        var effectItem = new JournalSecret(Item, model);
                        Item.Items.Add(effectItem);
                        SelectedItem = effectItem;
                    }
                });
            }
        }

        protected override bool DoReloadDocument()
        {
            // HasChanges is reset even when the definitions reload reports failure, and that
            // result is returned.
            var result = Item.Owner.Model.ReloadSecretDefinitions();
            Item.Reload();
            HasChanges = false;
            return result;
        }
        
        public override bool SaveDocument()
        {
            // Saves the secret definitions whatever HasChanges says. The flag is cleared only on
            // success, so a failed save keeps the page marked as changed.
            if (Item.Owner.Model.SaveSecretDefinitions())
            {
                HasChanges = false;
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
