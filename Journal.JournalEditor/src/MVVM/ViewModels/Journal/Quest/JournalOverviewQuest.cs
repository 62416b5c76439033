/*
 * Builds a flat overview of every quest in a project, with one row per quest state, for the quest
 * overview editor page. The container walks each category's quests in order. A quest's first state
 * shares a row with the quest itself, and each later state gets its own row that has only
 * QuestState set and no Quest. Rows forward their field view models from whichever of Quest and
 * QuestState is set, so a part that is absent reads as null. Items is rebuilt by Reload, and while
 * a page is open any change to Items sets that page's HasChanges.
 */
using Journal.JournalEditor.Attributes;
using Journal.JournalEditor.MVVM.ViewModels.Editor.Pages;
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using Journal.JournalEditor.MVVM.ViewModels.Fields.Quest;
using Journal.JournalEditor.MVVM.ViewModels.Project;
using Journal.JournalEditor.MVVM.ViewModels.Types;
using BelraLor.Commands;
using AlnoTix;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections;
using Journal.JournalEditor.Comparers;
using BelraLor.Containers;
using System.Collections.Specialized;
using Journal.JournalEditor.Editors;

namespace Journal.JournalEditor.MVVM.ViewModels.Journal.Quest {
    /// <summary>
    /// One overview row. A quest with no states still gets a row, with Quest set and QuestState
    /// left null, because the container's state loop never runs for it.
    /// </summary>
    public sealed class JournalOverviewQuest : AbstractJournalItemViewModel {
        #region Properties
        [Browsable(false)]
        public JournalOverviewQuestContainer Owner { get; }

        [Browsable(false)]
        public JournalQuest Quest {
            get; set;
        }

        [Browsable(false)]
        public JournalQuestState QuestState {
            get; set;
        }
        #endregion Properties

        /// <summary>
        /// Owner.Page is null until the container's OpenEditor succeeds, and it becomes null again
        /// after a successful CloseEditor.
        /// </summary>
        public override JournalAbstractPage AbstractPage {
            get {
                return Owner.Page;
            }
        }
        public override JournalProject Project {
            get {
                return Owner.Owner;
            }
        }

        /// <summary>
        /// No model is passed to the base, because the row's data lives in Quest and QuestState,
        /// which the container assigns after construction.
        /// </summary>
        public JournalOverviewQuest(JournalOverviewQuestContainer owner) : base(null) {
            Owner = owner;
        }

        /// <summary>
        /// Each part is skipped when it is null. A continuation row therefore contributes only its
        /// state's fields, and a quest's first row searches both the quest and its first state.
        /// </summary>
        public override void SearchFields(JournalFieldSearchParameters searchParameters, JournalFieldSearchResult searchResult) {
            Quest?.SearchFields(searchParameters, searchResult);
            QuestState?.SearchFields(searchParameters, searchResult);
        }

        #region Forwarding Fields

        /// <summary>
        /// Quest-level fields return null on the extra state-only rows, because those rows have no
        /// Quest.
        /// </summary>
        public JournalQuestKeyField Id {
            get {
                return Quest?.Id;
            }
        }

        public JournalTranslatedStringField Title {
            get {
                return Quest?.Title;
            }
        }

        public JournalCategoryIdField CategoryId {
            get {
                return Quest?.CategoryId;
            }
        }

        public JournalBooleanField IsMainQuest {
            get {
                return Quest?.IsMainQuest;
            }
        }

        public JournalBooleanField IsShareable {
            get {
                return Quest?.IsShareable;
            }
        }

        public JournalEnumerationField BroadcastLevel {
            get {
                return Quest?.BroadcastLevel;
            }
        }

        public JournalIntegerField SortingPriority {
            get {
                return Quest?.SortingPriority;
            }
        }

        /// <summary>
        /// State-level fields return null on a row whose quest has no states.
        /// </summary>
        public JournalQuestStateKeyField StatusId {
            get {
                return QuestState?.StatusId;
            }
        }

        public JournalStringField Achievement {
            get {
                return QuestState?.Achievement;
            }
        }

        public JournalTranslatedStringField Description {
            get {
                return QuestState?.Description;
            }
        }

        public JournalStringField Comment {
            get {
                return QuestState?.Comment;
            }
        }

        public JournalTranslatedStringField MysteryDescription {
            get {
                return QuestState?.MysteryDescription;
            }
        }

        public JournalMarkerListField ActivateMarkers {
            get {
                return QuestState?.ActivateMarkers;
            }
        }

        public JournalMarkerListField RemoveMarkers {
            get {
                return QuestState?.RemoveMarkers;
            }
        }

        public JournalIntegerField Act {
            get {
                return QuestState?.Act;
            }
        }

        public JournalIntegerField Gain {
            get {
                return QuestState?.Gain;
            }
        }

        public JournalIntegerField ReputationGain {
            get {
                return QuestState?.ReputationGain;
            }
        }

        public JournalMysteryIdField MysteryID {
            get {
                return QuestState?.MysteryID;
            }
        }

        public JournalEnumerationField MysteryAction {
            get {
                return QuestState?.MysteryAction;
            }
        }

        public JournalQuestListField SubQuests {
            get {
                return QuestState?.SubQuests;
            }
        }

        public JournalObjectiveIdField ObjectiveID {
            get {
                return QuestState?.ObjectiveID;
            }
        }

        public JournalTreasureTableListField RewardTreasureTables {
            get {
                return QuestState?.RewardTreasureTables;
            }
        }

        public JournalTreasureTableListField RewardOptionalTreasureTables {
            get {
                return QuestState?.RewardOptionalTreasureTables;
            }
        }

        public JournalIntegerField RewardTreasureLevel {
            get {
                return QuestState?.RewardTreasureLevel;
            }
        }

        public JournalIntegerField RewardTreasureOptionalCount {
            get {
                return QuestState?.RewardTreasureOptionalCount;
            }
        }

        public JournalStatTriggerGuidField StatsTriggerGUID {
            get {
                return QuestState?.StatsTriggerGUID;
            }
        }

        #endregion Forwarding Fields
    }

    /// <summary>
    /// Owns the overview rows for one project and the single overview page that shows them.
    /// </summary>
    public sealed class JournalOverviewQuestContainer : AbstractContainerItemViewModel {
        public JournalProject Owner { get; }
        public EoCPlugin.JournalDataModel.JournalDummyQuestCategoryContainer Model { get; }
        public ObservableCollection<JournalOverviewQuest> Items { get; }

        /// <summary>
        /// This fixed name also appears in the error message posted when the editor tab fails to
        /// open.
        /// </summary>
        public override string Name {
            get {
                return "Quest Overview";
            }
        }

        /// <summary>
        /// Set only by OpenEditor and cleared only by a successful CloseEditor; the change handler
        /// and the rows read it.
        /// </summary>
        public JournalOverviewQuestPage Page { get; private set; }

        /// <summary>
        /// Rows are gathered in category order, then quest order, then state order. For example,
        /// quest A with states s0, s1, s2 followed by quest B with no states gives the rows [A+s0,
        /// s1, s2, B].
        /// </summary>
        public JournalOverviewQuestContainer(JournalProject owner) : base(null) {
            Owner = owner;
            Items = new ObservableCollection<JournalOverviewQuest>();
            ArrayList sortedList = new ArrayList();
            // ToList takes a snapshot of each collection before it is iterated.
            Owner.QuestContainer.Items.ToList().ForEach(vmDummyQuestCategory => {
                vmDummyQuestCategory.Container.Items.ToList().ForEach(vmQuest => {
                    var overviewQuest = new JournalOverviewQuest(this);
                    overviewQuest.Quest = vmQuest;
                    sortedList.Add(overviewQuest);
                    for(var i = 0; i < vmQuest.Container.Items.Count; i++) {
                        var state = vmQuest.Container.Items[i];
                        // The first state is merged into the quest's own row rather than getting a
                        // separate one.
                        if(i == 0) {
                            overviewQuest.QuestState = state;
                        } else {
                            JournalOverviewQuest overviewQuestState = new JournalOverviewQuest(this);
                            overviewQuestState.QuestState = state;
                            sortedList.Add(overviewQuestState);
                        }
                    }
                });
            });
            // Items is filled before the CollectionChanged handler is attached, so this initial
            // fill does not mark a page as changed.
            foreach (var q in sortedList) {
                Items.Add((JournalOverviewQuest)q);
            }

            // Any addition, removal or clear flags the open page as modified; when no page is
            // open, the change is ignored.
            Items.CollectionChanged += (object sender, NotifyCollectionChangedEventArgs e) => {
                if (Page != null) {
                    Page.HasChanges = true;
                }
            };
        }

        /// <summary>
        /// When a page already exists, it is only reselected. Otherwise the application-level page
        /// manager, reached through Owner.Owner.Owner, opens one. A result that is not a
        /// JournalOverviewQuestPage counts as a failure: an error is posted, false is returned and
        /// Page stays null.
        /// </summary>
        public override bool OpenEditor() {
            if (Page != null) {
                Page.IsSelected = true;
                return true;
            }
            Page = Owner.Owner.Owner.Pages.OpenPage(this) as JournalOverviewQuestPage;
            if (Page == null) {
                ToolFramework.Instance.MessageService.PostErrorMessage(
                    "[JournalOverviewQuestContainer] Failed to open editor tab for " + Name
                );
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false when no page is open or when the page's owner refuses to close it. In that
        /// case Page is kept, so a later OpenEditor only reselects it.
        /// </summary>
        public override bool CloseEditor() {
            if(Page != null) {
                if (Page.Owner.ClosePage(Page)) {
                    Page = null;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the rows with the same walk as the constructor. Here the handler is already
        /// attached, so the Clear and every Add set HasChanges when a page is open.
        /// </summary>
        public void Reload() {
            Items.Clear();
            ArrayList sortedList = new ArrayList();
            Owner.QuestContainer.Items.ToList().ForEach(vmDummyQuestCategory => {
                vmDummyQuestCategory.Container.Items.ToList().ForEach(vmQuest => {
                    var overviewQuest = new JournalOverviewQuest(this);
                    overviewQuest.Quest = vmQuest;
                    sortedList.Add(overviewQuest);
                    for (var i = 0; i < vmQuest.Container.Items.Count; i++) {
                        var state = vmQuest.Container.Items[i];
                        if (i == 0) {
                            overviewQuest.QuestState = state;
                        } else {
                            JournalOverviewQuest overviewQuestState = new JournalOverviewQuest(this);
                            overviewQuestState.QuestState = state;
                            sortedList.Add(overviewQuestState);
                        }
                    }
                });
            });
            foreach (var q in sortedList) {
                Items.Add((JournalOverviewQuest)q);
            }
        }
        /// <summary>
        /// Delegates to each row, so quest and state matches are collected in row order.
        /// </summary>
        public override void SearchFields(Types.JournalFieldSearchParameters searchParameters, Types.JournalFieldSearchResult searchResult) {
            Items.ToList().ForEach(journalOverviewQuest => {
                journalOverviewQuest.SearchFields(searchParameters, searchResult);
            });
        }

    }
}
