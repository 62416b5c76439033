/*
 * Quest field holding the category ID; setting it moves the quest to another category. The setter
 * walks up from the quest to its current category and the category container, finds or creates the
 * target category, and moves the quest's data model between the two quest containers in both the
 * data model and the view models. It then reopens the quest in the editor before the stored ID
 * changes.
 */
using System.ComponentModel;
using System.Linq;
using JournalDataModel = EoCPlugin.JournalDataModel;
using Journal.JournalEditor.Attributes;
using Journal.JournalEditor.MVVM.ViewModels.Editor.Filtering;
using Journal.JournalEditor.MVVM.ViewModels.Journal.Quest;
using AlnoTix;

namespace Journal.JournalEditor.MVVM.ViewModels.Fields.Quest
{
    [Cell("JournalCategoryIDCellTemplate", "JournalCategoryIDCellEditorTemplate")]
    [FilterType(typeof(JournalDGStringFilter))]
    public sealed class JournalCategoryIdField : AbstractFieldViewModel
    {
        [Browsable(false)]
        public new JournalDataModel.JournalStringField Model { get; }

        [Browsable(false)]
        public new JournalQuest Owner { get; }

        public JournalCategoryIdField(JournalQuest owner, JournalDataModel.JournalStringField model)
            : base(owner, model)
        {
            Owner = owner;
            Model = model;
        }

        public string CategoryID
        {
            get
            {
                return Model.Value;
            }

            set
            {
                if (Model.Value == value)
                {
                    return;
                }

                if (string.IsNullOrEmpty(value))
                {
                    return;
                }

                // The chain runs from the quest to its owner, then to the current category, then
                // to the category container holding all categories.
                var categoryContainer = Owner.Owner.Owner.Owner;
                var currentCategory = Owner.Owner.Owner;
                var currentQuestContainer = currentCategory.Container;
                // SingleOrDefault throws if two categories share the ID; when none matches, a
                // dummy category is created and registered both in the data model, keyed by the
                // ID, and in the view model list.
                var newCategory = categoryContainer.Items.SingleOrDefault(category => category.CategoryID.Value == value);
                if (newCategory == null)
                {
                    var categoryModel = new JournalDataModel.JournalDummyQuestCategory(categoryContainer.Model);
                    categoryModel.CategoryID.Value = value;
                    categoryContainer.Model.Items.Add(value, categoryModel);
                    newCategory = new JournalDummyQuestCategory(categoryContainer, categoryModel);
                    categoryContainer.Items.Add(newCategory);
                }

                var newQuestContainer = newCategory.Container;
                // The move is refused when the target already holds a quest with this key; a
                // category created just above stays in place.
                if (newQuestContainer.Model.Items.ContainsKey(Owner.Id.Key))
                {
                    ToolFramework.Instance.MessageService.PostErrorMessage(
                        $"[JournalCategoryIdField] Failed to set category for quest: category with id {value} already contains a quest with id {Owner.Id.Key}");
                    return;
                }

                if (currentQuestContainer.Model.Items.Remove(Owner.Id.Key))
                {
                    currentQuestContainer.Items.Remove(Owner);
                    // A current category left with no quests is removed from its container's model
                    // by ID and, only if that succeeds, from its view model list.
                    if (currentQuestContainer.Items.Count <= 0 && currentCategory.Owner.Model.Items.Remove(currentCategory.CategoryID.Value))
                    {
                        currentCategory.Owner.Items.Remove(currentCategory);
                    }

                    // A new quest view model wraps the same data model in the target container,
                    // and selection passes from the old view model to it.
                    var newQuest = new JournalQuest(newQuestContainer, Owner.Model);
                    newQuestContainer.Model.Items.Add(Owner.Id.Key, newQuest.Model);
                    newQuestContainer.Items.Add(newQuest);
                    Owner.IsSelected = false;
                    newQuest.IsSelected = true;
                    var page = Owner.Owner.Page;
                    var questState = page.SelectedQuestState;
                    JournalQuestState state;
                    if (questState != null)
                    {
                        // The page's selected quest state is matched by data-model reference among
                        // the new quest's states, so the same state is reopened, or none if
                        // nothing was selected.
                        state = newQuest.Container.Items.FirstOrDefault(candidate => questState.Model == candidate.Model);
                    }
                    else
                    {
                        state = null;
                    }

                    newQuest.OpenInEditor(state);
                    // The ID is stored only after the move has succeeded.
                    Model.Value = value;
                    OnPropertyChanged();
                }
                else
                {
                    ToolFramework.Instance.MessageService.PostErrorMessage(
                        $"[JournalCategoryIdField] Failed to set category for quest: category container does not contain quest with id {Owner.Id.Key}?");
                }
            }
        }
    }
}
