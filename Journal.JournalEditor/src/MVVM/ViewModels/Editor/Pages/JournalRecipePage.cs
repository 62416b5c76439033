/*
 * Runs a data-grid page for recipes by keeping two collections in step: the data model's keyed
 * Items and the container's view-model Items. The row commands change the model first and change
 * the view-model list only after the model accepts the change, posting an error message otherwise.
 * Reload and save hand off to the project model's recipe definition routines and reset HasChanges.
 */
using Journal.JournalEditor.MVVM.ViewModels.Editor.Filtering;
using Journal.JournalEditor.MVVM.ViewModels.Journal.Recipe;
using Journal.JournalEditor.MVVM.ViewModels.Project;
using BelraLor.Attributes;
using BelraLor.Commands;
using AlnoTix;
using System.Diagnostics;
using System.Windows.Input;

namespace Journal.JournalEditor.MVVM.ViewModels.Editor.Pages
{
    [ModelType(typeof(JournalRecipeContainer))]
    public sealed class JournalRecipePage : JournalAbstractDGPage
    {
        public JournalRecipeContainer Item { get; }

        public override JournalProject Project { get { return Item.Owner; } }

        public override JournalDGFilterContainer FilterContainer { get; }

        /// <summary>
        /// Item must not be null, because Project and both commands dereference it. The filter
        /// container is built for JournalRecipe rows.
        /// </summary>
        public JournalRecipePage(JournalPageContainer owner, JournalRecipeContainer item)
            : base(owner, item)
        {
            Debug.Assert(item != null);

            Item = item;
            FilterContainer = new JournalDGFilterContainer(this, typeof(JournalRecipe));
        }

        public ICommand RemoveRowCommand
        {
            get
            {
                // Each read of this property builds a new command. The parameter must be a
                // JournalRecipe row. Its RecipeID key removes the model entry, and the row leaves
                // the view-model list only after that succeeds.
                return new DelegateCommand((obj) =>
                {
                    var recipe = obj as JournalRecipe;
                    if (recipe != null)
                    {
                        if (Item.Model.Items.Remove(recipe.RecipeID.Key))
                        {
                            // The model entry is already gone at this point and stays removed, so
                            // only an error is posted here.
                            if (!Item.Items.Remove(recipe))
                            {
                                ToolFramework.Instance.MessageService.PostErrorMessage(string.Format("[JournalRecipePage] Something went wrong while deleting recipe {0}!", recipe.RecipeID.Key));
                            }
                        }
                        else
                        {
                            ToolFramework.Instance.MessageService.PostErrorMessage(string.Format("[JournalRecipePage] Failed to delete recipe {0}! It does not exist in the DataModel!", recipe.RecipeID.Key));
                        }
                    }
                    else
                    {
                        ToolFramework.Instance.MessageService.PostErrorMessage("[JournalRecipePage] RemoveRowCommand invoked with an invalid parameter!");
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
                    var nextIndex = Item.Model.NextRecipeIndex;
                    var model = new EoCPlugin.JournalDataModel.JournalRecipe(nextIndex, Item.Model);

                    // Takes the first free placeholder key from NewRecipe_000 to NewRecipe_999.
                    // "D3" pads to three digits, so i = 7 gives "NewRecipe_007". If all 1000 keys
                    // are taken, the loop leaves RecipeID as the constructor set it.
                    for (uint i = 0; i < 1000u; ++i)
                    {
                        var newKey = string.Format("NewRecipe_{0}", i.ToString("D3"));
                        if (!Item.Model.Items.ContainsKey(newKey))
                        {
                            model.RecipeID.Value = newKey;
                            break;
                        }
                    }

                    // The result of AddRecipe decides whether a view-model row is created. On
                    // success, the new row is appended and becomes the selection.
                    if (!Item.Model.AddRecipe(model))
                    {
                        ToolFramework.Instance.MessageService.PostErrorMessage("[JournalRecipePage] Failed to add a new recipe! Are all placeholder keys in use?");
                        return;
                    }
                    else
                    {
                        var effectItem = new JournalRecipe(Item, model);
                        Item.Items.Add(effectItem);
                        SelectedItem = effectItem;
                    }
                });
            }
        }

        /// <summary>
        /// The model-level reload runs before the container reloads. HasChanges is cleared whether
        /// or not that reload succeeded, and its result is passed back to the caller.
        /// </summary>
        protected override bool DoReloadDocument()
        {
            var result = Item.Owner.Model.ReloadRecipeDefinitions();
            Item.Reload();
            HasChanges = false;
            return result;
        }
        
        public override bool SaveDocument()
        {
            // When there is nothing to write, the save counts as successful. HasChanges is cleared
            // only after a successful save, so a failed save leaves the page marked as changed.
            if (!HasChanges) return true;

            if (Item.Owner.Model.SaveRecipeDefinitions())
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
