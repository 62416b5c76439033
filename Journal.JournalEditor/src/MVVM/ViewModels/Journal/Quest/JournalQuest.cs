/*
 * Wraps a data-model quest and its category's quest collection as editable view models.
 * JournalQuest creates one field view model for each quest field, plus a container for its states,
 * and presents the fields in a fixed order in the property grid. Its OverrideQuestCommand copies
 * the quest into the last project of the project list. JournalQuestContainer builds its quests
 * sorted by name, keeps VisibleItems as the subset whose IsVisible is true, and refreshes that
 * subset whenever the list changes.
 */
using Journal.JournalEditor.Attributes;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using System.ComponentModel;
using System.Linq;
using Journal.JournalEditor.Comparers;
using BelraLor.Containers;
using System.Collections.Generic;
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using Journal.JournalEditor.MVVM.ViewModels.Fields.Quest;
using Journal.JournalEditor.MVVM.ViewModels.Types;
using Journal.JournalEditor.Editors;
using Journal.JournalEditor.MVVM.ViewModels.Project;
using Journal.JournalEditor.MVVM.ViewModels.Editor.Pages;
using BelraLor.Commands;
using System.Windows.Input;
using AlnoTix;

namespace Journal.JournalEditor.MVVM.ViewModels.Journal.Quest {
    public sealed class JournalQuest : AbstractExplodableItemViewModel {
        #region Properties
        [Browsable(false)]
        public JournalQuestContainer Owner { get; }

        [Browsable(false)]
        public EoCPlugin.JournalDataModel.JournalQuest Model { get; }

        [Browsable(false)]
        public JournalQuestStateContainer Container { get; }

        /// <summary>
        /// PropertyOrder and Category arrange the seven quest fields, numbered 0 to 6, under
        /// "Quest" in the property grid.
        /// </summary>
        [PropertyOrder(0)]
        [Category("Quest")]
        [ExplodeProperty]
        public JournalQuestKeyField Id { get; }

        [PropertyOrder(1)]
        [Category("Quest")]
        [Editor(typeof(JournalTranslatedStringFieldTypeEditor), typeof(JournalTranslatedStringFieldTypeEditor))]
        public JournalTranslatedStringField Title { get; }

        [PropertyOrder(2)]
        [Category("Quest")]
        [Editor(typeof(JournalCategoryIdFieldTypeEditor), typeof(JournalCategoryIdFieldTypeEditor))]
        public JournalCategoryIdField CategoryId { get; }

        [PropertyOrder(3)]
        [Category("Quest")]
        [ExplodeProperty]
        public JournalBooleanField IsMainQuest { get; }

        [PropertyOrder(4)]
        [Category("Quest")]
        [ExplodeProperty]
        public JournalBooleanField IsShareable { get; }

        [PropertyOrder(5)]
        [Category("Quest")]
        [ExplodeProperty]
        public JournalEnumerationField BroadcastLevel { get; }

        [PropertyOrder(6)]
        [Category("Quest")]
        [ExplodeProperty]
        public JournalIntegerField SortingPriority { get; }
        #endregion Properties

        /// <summary>
        /// Resolves through the container to the quest page. It is null while that page is not
        /// open.
        /// </summary>
        public override JournalAbstractPage AbstractPage {
            get {
                return Owner.Page;
            }
        }

        public override JournalProject Project {
            get {
                return Owner.Owner.Project;
            }
        }

        /// <summary>
        /// Compares against the last project in the owner's project list. For projects [Base, Mod],
        /// a quest in Base gives true and a quest in Mod gives false. An empty list also gives
        /// true, because LastOrDefault returns null.
        /// </summary>
        [Browsable(false)]
        public bool CanOverride {
            get {
                // search highests order
                return Project.Owner.Items.LastOrDefault() != Project;
            }
        }

        /// <summary>
        /// A new command is built on every read. It does nothing when there is no last project or
        /// when that project's model cannot save.
        /// </summary>
        [Browsable(false)]
        public ICommand OverrideQuestCommand {
            get {
                // search highests order
                return new DelegateCommand((object obj) => {
                    var targetProject = Project.Owner.Items.LastOrDefault();
                    if (targetProject != null) {
                        if (targetProject.Model.CanSave) {
                            // The target category is looked up by this quest's category id, taken
                            // from the owning category.
                            var targetCatId = Owner.Owner.CategoryID.Value;
                            if(!targetProject.QuestContainer.Model.Items.TryGetValue(targetCatId, out var targetCat)) {
                                // A missing category is created with the same id and registered in
                                // the target model before the quest is added to it.
                                targetCat = new EoCPlugin.JournalDataModel.JournalDummyQuestCategory(targetProject.QuestContainer.Model);
                                targetCat.CategoryID.Value = targetCatId;
                                targetProject.QuestContainer.Model.Items.Add(targetCatId, targetCat);
                            }
                            if(targetCat != null) {
                                // The copy takes the target model's next quest index, is placed in
                                // the target category's container, and is built from this quest's
                                // model.
                                var targetQuest = new EoCPlugin.JournalDataModel.JournalQuest(targetProject.QuestContainer.Model.NextQuestIndex, targetCat.Container, Model);
                                if (targetCat.Container.AddQuest(targetQuest)) {
                                    // The definitions are saved first, and then the target
                                    // project's quest view models are rebuilt from its model.
                                    targetProject.Model.SaveQuestDefinitions();

                                    targetProject.QuestContainer.Reload();
                                }
                                else {
                                    ToolFramework.Instance.MessageService.PostErrorMessage(
                                        "[JournalQuest] Overriding quest failed! Could not add quest."
                                    );
                                }
                            } else {
                                ToolFramework.Instance.MessageService.PostErrorMessage(
                                        "[JournalQuest] Overriding quest failed! Could not create/find quest category."
                                    );
                            }
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Each field view model wraps the matching part of the model and is owned by this quest.
        /// The states are wrapped in their own container.
        /// </summary>
        public JournalQuest(JournalQuestContainer owner, EoCPlugin.JournalDataModel.JournalQuest model) : base(model) {
            Owner = owner;
            Model = model;
            Container = new JournalQuestStateContainer(this, model.Container);

            Id = new JournalQuestKeyField(this, model.Id);
            Title = new JournalTranslatedStringField(this, model.Title);
            CategoryId = new JournalCategoryIdField(this, model.CategoryId);
            IsMainQuest = new JournalBooleanField(this, model.IsMainQuest);
            IsShareable = new JournalBooleanField(this, model.IsShareable);
            BroadcastLevel = new JournalEnumerationField(this, model.BroadcastLevel);
            SortingPriority = new JournalIntegerField(this, model.SortingPriority);
        }

        /// <summary>
        /// Owner.Page and Owner.Owner.Owner.Page resolve to the same page, through the category's
        /// owner. This method never opens that page; when the page is closed, it returns false and
        /// changes nothing.
        /// </summary>
        public bool OpenInEditor(JournalQuestState openedState) {
            if(Owner.Page != null) {
                Owner.Owner.Owner.Page.SelectedQuest = this;
                Owner.Owner.Owner.Page.SelectedQuestState = openedState;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Selects the quest without selecting any state.
        /// </summary>
        public override bool OpenEditor() {
            return OpenInEditor(null);
        }
        /// <summary>
        /// Matching fields are appended in property order. State fields are not searched here,
        /// because each state searches its own.
        /// </summary>
        public override void SearchFields(JournalFieldSearchParameters searchParameters, JournalFieldSearchResult searchResult) {
            if(Id.ContainedInSearch(searchParameters))
                searchResult.Fields.Add(Id);
            if(Title.ContainedInSearch(searchParameters))
                searchResult.Fields.Add(Title);
            if(CategoryId.ContainedInSearch(searchParameters))
                searchResult.Fields.Add(CategoryId);
            if(IsMainQuest.ContainedInSearch(searchParameters))
                searchResult.Fields.Add(IsMainQuest);
            if(IsShareable.ContainedInSearch(searchParameters))
                searchResult.Fields.Add(IsShareable);
            if(BroadcastLevel.ContainedInSearch(searchParameters))
                searchResult.Fields.Add(BroadcastLevel);
            if(SortingPriority.ContainedInSearch(searchParameters))
                searchResult.Fields.Add(SortingPriority);
        }
    }

    /// <summary>
    /// Holds the quests of one category, kept in an ordered list, together with the filtered list
    /// the view binds to.
    /// </summary>
    public sealed class JournalQuestContainer : AbstractContainerItemViewModel {

        private List<JournalQuest> m_VisibleItems;

        public JournalDummyQuestCategory Owner { get; }
        public EoCPlugin.JournalDataModel.JournalQuestContainer Model { get; }
        public ObservableOrderedList<JournalQuest> Items { get; }
        /// <summary>
        /// The setter notifies only when it receives a different list instance. UpdateVisibleItems
        /// always builds a new list, so each call notifies.
        /// </summary>
        public List<JournalQuest> VisibleItems {
            get {
                return m_VisibleItems;
            }
            private set {
                if (m_VisibleItems != value) {
                    m_VisibleItems = value;
                    OnPropertyChanged("VisibleItems");
                }
            }
        }

        public JournalQuestPage Page {
            get {
                return Owner.Owner.Page;
            }
        }

        /// <summary>
        /// Quests are first sorted by Name and then placed in an ordered list that uses the journal
        /// item comparer.
        /// </summary>
        public JournalQuestContainer(JournalDummyQuestCategory owner, EoCPlugin.JournalDataModel.JournalQuestContainer model) : base(model) {
            Owner = owner;
            Model = model;

            var sortedItems = model.Items.Values.Select((dmQuest) => {
                return new JournalQuest(this, dmQuest);
            }).OrderBy((vmQuest) => {
                return vmQuest.Name;
            });

            Items = new ObservableOrderedList<JournalQuest>(sortedItems, new AbstractJournalItemComparer<JournalQuest>());

            // Runs before the handler is attached, so building the list does not mark the page as
            // changed.
            UpdateVisibleItems(false);
            IsExpanded = true;

            // Every change to the list flags the open page and rebuilds VisibleItems, without
            // descending into the states.
            Items.CollectionChanged += (sender, e) => {
                if(Page != null) {
                    Page.HasChanges = true;
                }

                UpdateVisibleItems(false);
            };
        }

        /// <summary>
        /// Filters by each quest's IsVisible. When recursive is true, the state containers of the
        /// visible quests are refreshed as well.
        /// </summary>
        public void UpdateVisibleItems(bool recursive) {

            VisibleItems = Items.Where((quest) => quest.IsVisible).ToList();

            if (recursive) {
                VisibleItems.ForEach((category) => {
                    category.Container.UpdateVisibleItems();
                });
            }
        }

        /// <summary>
        /// Does nothing, so this container adds no matches itself; the overview container searches
        /// the quest fields through its rows.
        /// </summary>
        public override void SearchFields(JournalFieldSearchParameters searchParameters, JournalFieldSearchResult searchResult) {
            
        }
    }
}
