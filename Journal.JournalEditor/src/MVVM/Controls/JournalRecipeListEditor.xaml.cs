/*
 * Lets the user move recipe names between an available list and the recipes assigned to a bound
 * JournalRecipeListField. The constructor loads the known recipes into ExistingRecipes and copies
 * them to AvailableRecipes. Setting Field rebuilds that copy and removes the recipes the field
 * already holds. Assigning and unassigning keep three collections in step: a recipe leaves
 * AvailableRecipes when it enters both Field.Model.Strings and Field.Recipes, and it returns only
 * when it leaves both. Mismatches are posted as warnings to the tool's message service instead of
 * throwing.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using EoCPlugin;
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using BelraLor.Commands;
using AlnoTix;

namespace Journal.JournalEditor.MVVM.Controls
{
    public partial class JournalRecipeListEditor
    {
        /// <summary>
        /// The set of recipe names known to the editor, filled in the constructor;
        /// CommitChangesCommand only assigns names found here.
        /// </summary>
        public List<string> ExistingRecipes { get; }
        /// <summary>
        /// Recipes not currently assigned to Field; it is observable so a bound list updates as
        /// recipes move in and out.
        /// </summary>
        public ObservableCollection<string> AvailableRecipes { get; }

        /// <summary>
        /// The change callback runs on every new value, including null, and a null Field leaves
        /// AvailableRecipes equal to ExistingRecipes.
        /// </summary>
        public static readonly DependencyProperty FieldProperty =
            DependencyProperty.Register(
                nameof(Field), typeof(JournalRecipeListField), typeof(JournalRecipeListEditor),
                new FrameworkPropertyMetadata(null, OnFieldChanged)
            );

        public JournalRecipeListField Field
        {
            get => (JournalRecipeListField)GetValue(FieldProperty);
            set => SetValue(FieldProperty, value);
        }

        /// <summary>
        /// Runs whenever Field is set, so the recipes the new field already holds leave the
        /// available list. Recipes removed by an earlier field are restored first.
        /// </summary>
        private static void OnFieldChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(sender is JournalRecipeListEditor editor)) return;
            editor.ResetAvailableList();
            editor.RemoveAssignedRecipesFromAvailable();
        }

        public ICommand AssignCommand
        {
            get
            {
                // Each get builds a new command. The parameter is expected to be a list of
                // selected names, and anything that is not an IList is ignored. Cast throws if an
                // item is not a string. ToList copies the names before AssignRecipe starts
                // changing AvailableRecipes.
                return new DelegateCommand(obj =>
                {
                    switch (obj)
                    {
                        case IList assignEvents:
                            assignEvents.Cast<string>().ToList().ForEach(AssignRecipe);
                            break;
                    }
                });
            }
        }

        public ICommand UnassignCommand
        {
            get
            {
                // Same shape as AssignCommand; each selected name goes through UnassignRecipe,
                // which warns instead of throwing for names that are not assigned.
                return new DelegateCommand(obj =>
                {
                    switch (obj)
                    {
                        case IList unassignEvents:
                            unassignEvents.Cast<string>().ToList().ForEach(UnassignRecipe);
                            break;
                    }
                });
            }
        }

        public ICommand CommitChangesCommand
        {
            get
            {
                // Treats the parameter as the wanted final assignment. Example: the model holds A
                // and B, the parameter is B, C, X, and ExistingRecipes is A, B, C. A is unassigned
                // and C is assigned. B is left alone, and X is dropped because it is not an
                // existing recipe.
                return new DelegateCommand(obj =>
                {
                    if (Field == null) return;

                    if (!(obj is IEnumerable<string> availableEvents)) return;

                    // ToList fixes the result before UnassignRecipe removes from
                    // Field.Model.Strings, because Except is evaluated lazily over that
                    // collection.
                    var assignedEventsToUnassign = Field.Model.Strings.Except(availableEvents).ToList();
                    assignedEventsToUnassign.ForEach(UnassignRecipe);

                    var eventsToAssign = availableEvents.Except(Field.Model.Strings).Intersect(ExistingRecipes).ToList();
                    eventsToAssign.ForEach(AssignRecipe);
                });
            }
        }

        public JournalRecipeListEditor()
        {
            AvailableRecipes = new ObservableCollection<string>();
            ExistingRecipes = new List<string>();

            // Both lists are filled before InitializeComponent, so the available list is complete
            // when the XAML bindings first read it.
            FetchExistingRecipes();
            ResetAvailableList();

            InitializeComponent();

            // Bindings in the XAML resolve against this control's own properties, not against an
            // inherited data context.
            DataContext = this;
        }

        private void FetchExistingRecipes()
        {
            ExistingRecipes.Clear();
            // Clearing first means a repeated fetch replaces the contents instead of appending
            // duplicates.
            MItemCombinationManager.FetchItemCombinations(ExistingRecipes);
        }

        private void ResetAvailableList()
        {
            AvailableRecipes.Clear();
            // Restores every known recipe; RemoveAssignedRecipesFromAvailable has to follow to
            // hide the assigned ones.
            ExistingRecipes.ForEach(AvailableRecipes.Add);
        }

        private void RemoveAssignedRecipesFromAvailable()
        {
            if (Field == null) return;
            // Reads the view-model list Field.Recipes, not Field.Model.Strings, and enumerates a
            // copy of it.
            Field.Recipes.ToList().ForEach(recipe => { AvailableRecipes.Remove(recipe); });
        }

        private void ToggleRecipe(string recipe)
        {
            if (Field == null) return;

            // The data model, not the view-model list, decides which way the toggle goes.
            if (Field.Model.Strings.Contains(recipe)) UnassignRecipe(recipe);
            else AssignRecipe(recipe);
        }

        private void AssignRecipe(string recipe)
        {
            if (Field == null) return;

            // Remove returns false for a recipe that is already assigned or was never fetched, so
            // the same name cannot be assigned twice. The model and the view-model list are both
            // updated so they stay equal.
            if (AvailableRecipes.Remove(recipe))
            {
                Field.Model.Strings.Add(recipe);
                Field.Recipes.Add(recipe);
            }
            else
            {
                PrintWarning($"Could not assign recipe {recipe} because it is not available!");
            }
        }

        private void UnassignRecipe(string recipe)
        {
            if (Field == null) return;

            // The model is checked first. If only the view-model list lacks the recipe, it is
            // removed from the model but not returned to AvailableRecipes.
            if (Field.Model.Strings.Remove(recipe))
            {
                if (Field.Recipes.Remove(recipe)) AvailableRecipes.Add(recipe);
                else PrintWarning($"Could not unassign recipe {recipe} because it is not assigned in the ViewModel! (VM out of sync!)");
            }
            else
            {
                PrintWarning($"Could not unassign recipe {recipe} because it is not assigned in the DataModel!");
            }
        }

        private void PrintWarning(string message)
        {
            ToolFramework.Instance.MessageService.PostWarningMessage(message);
        }
    }
}
