/*
 * Wraps one dummy quest category from the data model as a tree node that owns a quest container
 * and a CategoryID field. The node starts expanded. It takes its page and project from the owning
 * category container and adds nothing to field searches. The parent container's filter sets its
 * visibility and expansion, and reaches its quests through Container.
 */
using Journal.JournalEditor.MVVM.ViewModels.Editor.Pages;
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using Journal.JournalEditor.MVVM.ViewModels.Project;
using Journal.JournalEditor.MVVM.ViewModels.Types;
using System.ComponentModel;
using JournalDataModel = EoCPlugin.JournalDataModel;

namespace Journal.JournalEditor.MVVM.ViewModels.Journal.Quest
{
    public sealed class JournalDummyQuestCategory : AbstractJournalItemViewModel
    {
        #region Variables

        [Browsable(false)]
        public JournalDummyQuestCategoryContainer Owner { get; }
        [Browsable(false)]
        public JournalDataModel.JournalDummyQuestCategory Model { get; }

        #endregion

        [Browsable(false)]
        public JournalQuestContainer Container { get; }

        #region Fields

        public JournalStringField CategoryID { get; }

        #endregion

        public override JournalAbstractPage AbstractPage => Owner.Page;
        public override JournalProject Project => Owner.Owner;

        #region Construction

        public JournalDummyQuestCategory(JournalDummyQuestCategoryContainer owner, JournalDataModel.JournalDummyQuestCategory model) : base(model)
        {
            Owner = owner;
            Model = model;

            // The quest container gets this category as its owner. The parent's filter, sort and
            // visibility rebuild all reach the quests through Container.Items.
            Container = new JournalQuestContainer(this, Model.Container);
            CategoryID = new JournalStringField(this, model.CategoryID);

            IsExpanded = true;
        }

        #endregion

        #region Fields

        public override void SearchFields(JournalFieldSearchParameters searchParameters, JournalFieldSearchResult searchResult)
        {
            // In this case we should not search fields, as a dummy category is not supposed to exist in that way.
        }

        #endregion
    }
}
