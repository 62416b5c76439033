/*
 * View model for one quest category, held by a JournalQuestCategoryContainer, from which it takes
 * its page and project. The constructor wraps the data model's category ID, description and
 * sorting priority in editable field view models. The field search checks only the ID and the
 * description, so the sorting priority never shows up in search results.
 */
using System.ComponentModel;
using Journal.JournalEditor.MVVM.ViewModels.Editor.Pages;
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using Journal.JournalEditor.MVVM.ViewModels.Fields.QuestCategory;
using Journal.JournalEditor.MVVM.ViewModels.Project;
using Journal.JournalEditor.MVVM.ViewModels.Types;


namespace Journal.JournalEditor.MVVM.ViewModels.Journal.QuestCategory
{
    public sealed class JournalQuestCategory : AbstractJournalItemViewModel
    {
        [Browsable(false)]
        public JournalQuestCategoryContainer Owner { get; }

        [Browsable(false)]
        public EoCPlugin.JournalDataModel.JournalQuestCategory Model { get; }

        /// <summary>
        /// Follows the owner, so this is null while the container has no open editor page.
        /// </summary>
        public override JournalAbstractPage AbstractPage { get => Owner.Page; }

        public override JournalProject Project => Owner.Owner;

        public JournalQuestCategory(JournalQuestCategoryContainer owner, EoCPlugin.JournalDataModel.JournalQuestCategory model) : base(model)
        {
            this.Owner = owner;
            this.Model = model;

            CategoryID = new JournalQuestCategoryKeyField(this, model.CategoryID);
            Description = new JournalTranslatedStringField(this, model.Description);
            SortingPriority = new JournalIntegerField(this, model.SortingPriority);
        }

        /// <summary>
        /// Matches are appended in a fixed order: ID first, then description.
        /// </summary>
        public override void SearchFields(JournalFieldSearchParameters searchParameters, JournalFieldSearchResult searchResult)
        {
            if (CategoryID.ContainedInSearch(searchParameters))
            {
                searchResult.Fields.Add(CategoryID);
            }

            if (Description.ContainedInSearch(searchParameters))
            {
                searchResult.Fields.Add(Description);
            }
        }

        public JournalQuestCategoryKeyField CategoryID { get; }

        public JournalTranslatedStringField Description { get; }

        public JournalIntegerField SortingPriority { get; }
    }
}
