/*
 * Holds the quest-state view models of one quest, built from the data model's dictionary values
 * and first ordered by Name in the observable Items. VisibleItems is a separate list rebuilt from
 * Items: it keeps only visible states and orders them with the current comparer. The list is
 * rebuilt when Items changes, when the sort mode switches, or when a caller asks for it. Changes
 * to Items also mark the quest page as changed.
 */
using Journal.JournalEditor.Comparers;
using Journal.JournalEditor.MVVM.ViewModels.Editor.Pages;
using Journal.JournalEditor.MVVM.ViewModels.Journal.Objective;
using Journal.JournalEditor.MVVM.ViewModels.Types;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Journal.JournalEditor.MVVM.ViewModels.Journal.Quest
{
    public sealed class JournalQuestStateContainer : AbstractContainerItemViewModel
    {
        #region External API

        public JournalQuest Owner { get; }

        public EoCPlugin.JournalDataModel.JournalQuestStateContainer Model { get; }

        public ObservableCollection<JournalQuestState> Items { get; }

        #endregion

        #region Internal API

        /// <summary>
        /// Either the default item comparer or the objective-priority comparer; UpdateSort swaps
        /// between them.
        /// </summary>
        private IComparer<JournalQuestState> m_Comparer;

        public JournalQuestPage Page => Owner.Owner.Page;

        #endregion

        #region Constructors

        public JournalQuestStateContainer(JournalQuest owner, EoCPlugin.JournalDataModel.JournalQuestStateContainer model) : base(model)
        {
            this.Owner = owner;
            this.Model = model;

            // OrderBy is lazy. The states are created and sorted only when the collection copies
            // them on the next statement.
            IOrderedEnumerable<JournalQuestState> itemEnumerable =
                model.Items.Values
                .Select(dmState => new JournalQuestState(this, dmState))
                .OrderBy(vmState => vmState.Name);
            this.Items = new ObservableCollection<JournalQuestState>(itemEnumerable);
            // Must be set before the first UpdateVisibleItems call, since that sort uses this
            // comparer.
            this.m_Comparer = new AbstractJournalItemComparer<JournalQuestState>();

            UpdateVisibleItems();

            this.IsExpanded = true;
            // Attached after the initial fill, so building the container does not mark the page as
            // changed. The page is checked because it is reached through two owners and may be
            // null.
            this.Items.CollectionChanged += (sender, e) =>
            {
                if (Page != null)
                {
                    Page.HasChanges = true;
                }

                UpdateVisibleItems();
            };
        }

        #endregion

        #region View functions

        /// <summary>
        /// A new list each time it is rebuilt; visibility changes on individual states are not
        /// observed here, so callers must call UpdateVisibleItems.
        /// </summary>
        private List<JournalQuestState> m_VisibleItems;

        public List<JournalQuestState> VisibleItems
        {
            get => m_VisibleItems;
            // Each rebuild produces a new list, so the reference differs and a change notification
            // is always raised.
            private set
            {
                if (!ReferenceEquals(m_VisibleItems, value))
                {
                    m_VisibleItems = value;
                    OnPropertyChanged(nameof(VisibleItems));
                }
            }
        }

        #endregion

        /// <summary>
        /// Replaces the comparer and rebuilds only when the project's sort setting disagrees with
        /// the current comparer type. Calling it again with the same setting does nothing.
        /// </summary>
        public void UpdateSort()
        {
            if (this.Owner.Project.QuestContainer.SortByObjectivePriority && !(this.m_Comparer is JournalQuestStateByObjectiveIdComparer))
            {
                this.m_Comparer = new JournalQuestStateByObjectiveIdComparer(this.Owner.Project.ObjectiveContainer);
                UpdateVisibleItems();
            }
            else if (!this.Owner.Project.QuestContainer.SortByObjectivePriority && !(this.m_Comparer is AbstractJournalItemComparer<JournalQuestState>))
            {
                this.m_Comparer = new AbstractJournalItemComparer<JournalQuestState>();
                UpdateVisibleItems();
            }
        }

        /// <summary>
        /// OrderBy is a stable sort, so states that compare equal keep their Items order, which
        /// starts out sorted by Name.
        /// </summary>
        public void UpdateVisibleItems()
        {
            this.VisibleItems = this.Items
                .Where(state => state.IsVisible)
                .OrderBy(state => state, m_Comparer).ToList();
        }

        public override void SearchFields(JournalFieldSearchParameters searchParameters, JournalFieldSearchResult searchResult)
        {
            // No-op
        }

        /// <summary>
        /// Keeps a reference to the objective container's data-model dictionary, not a copy, so
        /// later entries added to that dictionary are seen by later comparisons.
        /// </summary>
        private sealed class JournalQuestStateByObjectiveIdComparer : IComparer<JournalQuestState>
        {
            private Dictionary<string, EoCPlugin.JournalDataModel.JournalObjective> Objectives { get; }

            public JournalQuestStateByObjectiveIdComparer(JournalObjectiveContainer objectiveContainer)
            {
                this.Objectives = objectiveContainer.Model.Items;
            }

            /// <summary>
            /// States whose objective cannot be resolved sort after the others; two unresolved
            /// states compare equal. Otherwise priorities sort in ascending order. For example,
            /// priorities 5 and 2 give 1, so y comes first; a missing objective against priority 2
            /// also gives 1.
            /// </summary>
            public int Compare(JournalQuestState x, JournalQuestState y)
            {
                string lhsObjectiveId = x.ObjectiveID.ObjectiveID;
                string rhsObjectiveId = y.ObjectiveID.ObjectiveID;

                EoCPlugin.JournalDataModel.JournalObjective lhsObjective = null;
                EoCPlugin.JournalDataModel.JournalObjective rhsObjective = null;

                // Short-circuits, so a null or empty ID skips the lookup. A key stored with a null
                // objective counts as missing.
                bool bLhsObjectiveAvailable = !string.IsNullOrEmpty(lhsObjectiveId) && Objectives.TryGetValue(lhsObjectiveId, out lhsObjective) && lhsObjective != null;
                bool bRhsObjectiveAvailable = !string.IsNullOrEmpty(rhsObjectiveId) && Objectives.TryGetValue(rhsObjectiveId, out rhsObjective) && rhsObjective != null;

                if (!bLhsObjectiveAvailable)
                {
                    if (!bRhsObjectiveAvailable)
                    {
                        return 0;
                    }

                    return 1;
                }
                else if (!bRhsObjectiveAvailable)
                {
                    return -1;
                }
                else
                {
                    return lhsObjective.Priority.Value.CompareTo(rhsObjective.Priority.Value);
                }
            }
        }
    }
}
