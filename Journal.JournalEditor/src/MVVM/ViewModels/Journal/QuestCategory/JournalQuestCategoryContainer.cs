/*
 * Holds one view model for each quest category in a data-model category container, in an ordered
 * observable list, and manages the single editor page that lists them. The constructor and Reload
 * build a JournalQuestCategory for each model entry, sorted by name. Changes to the list mark the
 * open page as changed. OpenEditor and CloseEditor keep Page in step with the project's page set,
 * and a field search is passed on to each category.
 */
using Journal.JournalEditor.Comparers;
using Journal.JournalEditor.MVVM.ViewModels.Editor.Pages;
using Journal.JournalEditor.MVVM.ViewModels.Project;
using Journal.JournalEditor.MVVM.ViewModels.Types;
using BelraLor.Containers;
using AlnoTix;
using System.Collections.Specialized;
using System.Linq;
using JournalDataModel = EoCPlugin.JournalDataModel;

namespace Journal.JournalEditor.MVVM.ViewModels.Journal.QuestCategory
{
    public sealed class JournalQuestCategoryContainer : AbstractContainerItemViewModel
    {
        #region Variables

        public JournalProject Owner { get; }
        public JournalDataModel.JournalQuestCategoryContainer Model { get; }
        public ObservableOrderedList<JournalQuestCategory> Items { get; }

        #endregion

        #region Editor Interaction

        public JournalQuestCategoryPage Page { get; private set; }

        #endregion

        #region Construction

        public JournalQuestCategoryContainer(JournalProject owner, JournalDataModel.JournalQuestCategoryContainer model) : base(model)
        {
            Owner = owner;
            Model = model;

            // The query is lazy, so the categories are created when the list constructor
            // enumerates it. The list also keeps a name-based comparer for later inserts.
            var categories = from dmCategory in model.Items.Values
                                                                  let vmCategory = new JournalQuestCategory(this, dmCategory) as JournalQuestCategory
                                                                  orderby vmCategory.Name
                                                                  select vmCategory;

            Items = new ObservableOrderedList<JournalQuestCategory>(categories, new AbstractJournalItemComparer<JournalQuestCategory>());
            // A change marks the page dirty only if a page is open. Changes made while no page is
            // open leave no mark here.
            Items.CollectionChanged += delegate (object sender, NotifyCollectionChangedEventArgs e)
            {
                if (Page != null)
                {
                    Page.HasChanges = true;
                }
            };
        }

        #endregion

        #region IJournalItem

        /// <summary>
        /// If a page is already open, it is selected instead of opening a second one. Otherwise the
        /// page set is reached through Owner.Owner.Owner. If opening fails or the page has another
        /// type, Page stays null, an error is posted and false is returned.
        /// </summary>
        public override bool OpenEditor()
        {
            if (Page != null)
            {
                Page.IsSelected = true;
                return true;
            }

            Page = Owner.Owner.Owner.Pages.OpenPage(this) as JournalQuestCategoryPage;
            if (Page == null)
            {
                ToolFramework.Instance.MessageService.PostErrorMessage($"[JournalQuestCategoryContainer] Failed to open editor tab for {Name}");
            }
            else
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Page is cleared only when its owner accepts the close. A refused close keeps Page and
        /// returns false.
        /// </summary>
        public override bool CloseEditor()
        {
            if (Page != null)
            {
                if (Page.Owner.ClosePage(Page))
                {
                    Page = null;
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region Container

        /// <summary>
        /// The existing category view models are discarded and rebuilt from the current model
        /// entries, so references to earlier instances no longer point into Items.
        /// </summary>
        public void Reload()
        {
            Items.Clear();

            var categories = from dmCategory in Model.Items.Values
                                                                  let vmCategory = new JournalQuestCategory(this, dmCategory) as JournalQuestCategory
                                                                  orderby vmCategory.Name
                                                                  select vmCategory;

            foreach (JournalQuestCategory category in categories)
            {
                Items.Add(category);
            }
        }

        public override void SearchFields(JournalFieldSearchParameters searchParameters, JournalFieldSearchResult searchResult)
        {
            // ToList takes a snapshot first, so the loop walks a fixed copy instead of the live
            // observable list. Each category appends its own matches to the shared result.
            Items.ToList().ForEach((JournalQuestCategory journalQuestCategory) =>
            {
                journalQuestCategory.SearchFields(searchParameters, searchResult);
            });
        }

        #endregion
    }
}
