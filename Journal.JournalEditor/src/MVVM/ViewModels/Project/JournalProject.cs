/*
 * A view model for one journal project. It wraps the data-model project and builds a child
 * container view model for each container the model exposes. Each child gets this project as its
 * owner, so containers can reach their project. The overview quest container is built from the
 * project alone and wraps no model container of its own.
 */
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using Journal.JournalEditor.MVVM.ViewModels.Journal.Quest;
using Journal.JournalEditor.MVVM.ViewModels.Journal.QuestCategory;
using Journal.JournalEditor.MVVM.ViewModels.Journal.Marker;
using Journal.JournalEditor.MVVM.ViewModels.Journal.Recipe;
using Journal.JournalEditor.MVVM.ViewModels.Journal.Secret;
using Journal.JournalEditor.MVVM.ViewModels.Journal.Mystery;
using Journal.JournalEditor.MVVM.ViewModels.Journal.Objective;

namespace Journal.JournalEditor.MVVM.ViewModels.Project
{
    public sealed class JournalProject : AbstractItemViewModel
    {
        /// <summary>
        /// The same model is passed to the base constructor; it is kept here with its concrete
        /// type.
        /// </summary>
        public EoCPlugin.JournalDataModel.JournalProject Model { get; }
        public JournalProjectContainer Owner { get; }
        public JournalDummyQuestCategoryContainer QuestContainer { get; }
        public JournalOverviewQuestContainer OverviewQuestContainer { get; }
        public JournalQuestCategoryContainer QuestCategoryContainer { get; }
        public JournalMarkerContainer MarkerContainer { get; }
        public JournalRecipeContainer RecipeContainer { get; }
        public JournalSecretContainer SecretContainer { get; }
        public JournalMysteryContainer MysteryContainer { get; }
        public JournalObjectiveContainer ObjectiveContainer { get; }

        /// <summary>
        /// All child containers are created once, here. The properties have only getters, so a
        /// different model needs a new JournalProject instance.
        /// </summary>
        public JournalProject(JournalProjectContainer owner, EoCPlugin.JournalDataModel.JournalProject model) : base(model)
        {
            this.Owner = owner;
            this.Model = model;
            // QuestContainer is built from model.QuestContainer, which is a separate model
            // property from model.QuestCategoryContainer used below.
            this.QuestContainer = new JournalDummyQuestCategoryContainer(this, model.QuestContainer);
            this.OverviewQuestContainer = new JournalOverviewQuestContainer(this);
            this.QuestCategoryContainer = new JournalQuestCategoryContainer(this, model.QuestCategoryContainer);
            this.MarkerContainer = new JournalMarkerContainer(this, model.MarkerContainer);
            this.RecipeContainer = new JournalRecipeContainer(this, model.RecipeContainer);
            this.SecretContainer = new JournalSecretContainer(this, model.SecretContainer);
            this.MysteryContainer = new JournalMysteryContainer(this, model.MysteryContainer);
            this.ObjectiveContainer = new JournalObjectiveContainer(this, model.ObjectiveContainer);

        }
    }
}
