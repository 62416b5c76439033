/*
 * Holds the recipe view models of one project and manages their editor tab. The constructor and
 * Reload both build a JournalRecipe for each data-model entry, sorted by name, into an ordered
 * observable list. Any change to that list marks the open page as having changes. OpenEditor and
 * CloseEditor keep Page in step with the tab, and the field search is passed on to every recipe.
 */
using Journal.JournalEditor.Comparers;
using Journal.JournalEditor.MVVM.ViewModels.Editor.Pages;
using Journal.JournalEditor.MVVM.ViewModels.Project;
using Journal.JournalEditor.MVVM.ViewModels.Types;
using BelraLor.Containers;
using AlnoTix;

using System.Collections.Specialized;
using System.Linq;

namespace Journal.JournalEditor.MVVM.ViewModels.Journal.Recipe
{
    public sealed class JournalRecipeContainer : AbstractContainerItemViewModel
    {
        public JournalProject Owner { get; }

        public EoCPlugin.JournalDataModel.JournalRecipeContainer Model { get; }

        public ObservableOrderedList<JournalRecipe> Items { get; }

        /// <summary>
        /// Set only by OpenEditor and cleared only when CloseEditor succeeds. Child recipes read it
        /// as their page.
        /// </summary>
        public JournalRecipePage Page { get; private set; }

        public JournalRecipeContainer(JournalProject owner, EoCPlugin.JournalDataModel.JournalRecipeContainer model) : base(model)
        {
            this.Owner = owner;
            this.Model = model;

            // Items are sorted by name here. The list also gets a comparer, used when items are
            // added later.
            var items = model.Items.Values
                .Select(dmRecipe => new JournalRecipe(this, dmRecipe))
                .OrderBy(vmRecipe => vmRecipe.Name);

            this.Items = new ObservableOrderedList<JournalRecipe>(items, new AbstractJournalItemComparer<JournalRecipe>());
            // Changes made while no page is open are not recorded anywhere.
            this.Items.CollectionChanged += (object sender, NotifyCollectionChangedEventArgs e) =>
            {
                if (Page != null) Page.HasChanges = true;
            };
        }

        /// <summary>
        /// If a tab is already open, it is selected and nothing new is opened. Otherwise the page
        /// collection reached through the project's owner chain opens one. A null result or a page
        /// of another type logs an error and returns false.
        /// </summary>
        public override bool OpenEditor()
        {
            if (this.Page != null)
            {
                this.Page.IsSelected = true;
                return true;
            }

            this.Page = this.Owner.Owner.Owner.Pages.OpenPage(this) as JournalRecipePage;

            if (this.Page == null)
            {
                ToolFramework.Instance.MessageService.PostErrorMessage("[JournalRecipeContainer] Failed to open editor tab for " + Name);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false when no tab is open or the page collection refuses to close it. In that
        /// case Page is kept so a later call can try again.
        /// </summary>
        public override bool CloseEditor()
        {
            if (this.Page != null)
            {
                if (this.Page.Owner.ClosePage(this.Page))
                {
                    this.Page = null;
                    return true;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Rebuilds all view models from the current data model, dropping any made earlier. Clear
        /// and each Add raise CollectionChanged, so an open page ends up marked as changed.
        /// </summary>
        public void Reload()
        {
            this.Items.Clear();

            var items = Model.Items.Values
                .Select(dmRecipe => new JournalRecipe(this, dmRecipe))
                .OrderBy(vmRecipe => vmRecipe.Name);

            foreach (var vmRecipe in items)
            {
                this.Items.Add(vmRecipe);
            }
        }

        public override void SearchFields(JournalFieldSearchParameters searchParameters, JournalFieldSearchResult searchResult)
        {
            // The list is copied first, so the search runs over a snapshot of the items taken at
            // the start of the call.
            this.Items.ToList().ForEach(journalRecipe => journalRecipe.SearchFields(searchParameters, searchResult));
        }
    }
}
