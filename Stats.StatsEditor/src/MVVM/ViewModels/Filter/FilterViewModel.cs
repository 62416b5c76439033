/*
 * Backs the filter dock panel for the active stats document. Setting ActiveDocument rebuilds the
 * criteria list from the document's field definitions. It then fills Items with rows wrapping
 * clones of the document's current conditions, so edits in the panel leave the applied filter
 * untouched. ApplyFilter commits every row, keeps only valid conditions and applies a new filter
 * through the document's command stack. ClearFilter applies a null filter the same way.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Stats.StatsDataModel.Stats.Filter;
using Stats.StatsDataModel.Stats.Definitions.Fields;
using Stats.StatsEditor.Commands;
using Stats.StatsEditor.Documents;
using BelraLor;
using BelraLor.Commands;
using UiLibrary.Commands;

namespace Stats.StatsEditor.MVVM.ViewModels.Filter
{
    public class FilterViewModel : DockPanelViewModel
    {
        /// <summary>
        /// Shared by every condition row; index 0 is Criteria.AnyCriteria, followed by one entry
        /// per field definition once a document is active.
        /// </summary>
        private List<Criteria> criteriaList;
        public ObservableCollection<FilterConditionViewModel> Items { get; } = new ObservableCollection<FilterConditionViewModel>();
        private StatsDocument activeDocument;
        public StatsDocument ActiveDocument
        {
            get { return activeDocument; }
            set
            {
                if (value != activeDocument)
                {
                    activeDocument = value;
                    // Rows are rebuilt before ShowSubstatsVisible is updated; a null document
                    // empties the rows and hides the substats option.
                    SyncToModel();
                    ShowSubstatsVisible = ActiveDocument?.Stats.StatObjectDefinition.CanHaveSubStats ?? false;
                    OnPropertyChanged("ActiveDocument");
                }
            }
        }
        private bool includeDependentStats;
        public bool IncludeDependentStats {
            get { return this.includeDependentStats; }
            set
            {
                if (value != this.includeDependentStats)
                {
                    this.includeDependentStats = value;
                    OnPropertyChanged("IncludeDependentStats");
                }
            }
        }

        private bool showSubstatsVisible;

        public bool ShowSubstatsVisible
        {
            get { return this.showSubstatsVisible; }
            set
            {
                if (value != this.showSubstatsVisible)
                {
                    this.showSubstatsVisible = value;
                    OnPropertyChanged("ShowSubstatsVisible");
                }
            }
        }

        /// <summary>
        /// Each of these properties creates a new DelegateCommand on every read.
        /// </summary>
        public ICommand AddNewFilterItemCommand => new DelegateCommand(AddNewFilterItem);
        /// <summary>
        /// Removal is enabled only when the command parameter is a condition row.
        /// </summary>
        public ICommand RemoveFilterItemCommand => new DelegateCommand(RemoveFilterItem, obj => obj is FilterConditionViewModel);
        public ICommand ApplyCommand => new DelegateCommand(ApplyFilter);
        public ICommand ClearFilterCommand => new DelegateCommand(ClearFilter);

        /// <summary>
        /// Goes through the document's command stack so clearing the filter can be undone. Without
        /// an active document it does nothing.
        /// </summary>
        private void ClearFilter(object obj)
        {
            if (ActiveDocument == null) return;
            ActiveDocument.Commands.Do(new ChangeStatsFilterCommand(ActiveDocument.Stats, null));
        }

        public FilterViewModel()
        {
            // Until a document is set, new rows get a list holding only Criteria.AnyCriteria.
            criteriaList = new List<Criteria>();
            criteriaList.Insert(0, Criteria.AnyCriteria);
            Name = "Filter";
        }

        private void SyncToModel()
        {
            // With no document, the panel is emptied but criteriaList keeps its previous contents.
            Items.Clear();
            if (ActiveDocument != null)
            {
                // Builds a new list rather than editing the old one, so rows made for the previous
                // document keep their own list. The 'as' cast passes null for a definition that is
                // not a StatObjectFieldDefinition.
                criteriaList = ActiveDocument.Stats.StatObjectDefinition.Container.Items.Values
                    .Select(fieldDef => new Criteria(fieldDef as StatObjectFieldDefinition))
                    .ToList();

                criteriaList.Insert(0, Criteria.AnyCriteria);

                // A document without a filter leaves the panel with no rows.
                if (ActiveDocument.Stats.Filter == null) return;

                // Each condition is cloned, so edits in a row change only the copy until
                // ApplyFilter runs.
                ActiveDocument.Stats.Filter.Conditions
                    .Select(condition => new FilterConditionViewModel(condition.Clone(), criteriaList))
                    .ToList()
                    .ForEach(conditionVm => Items.Add(conditionVm));
            }
        }

        private void AddNewFilterItem(object obj)
        {
            // The row's own SyncToModel falls back to the first criteria and first operator when
            // the new condition matches none or has none.
            Items.Add(new FilterConditionViewModel(new FilterCondition(), criteriaList));
        }

        private void RemoveFilterItem(object obj)
        {
            Items.Remove(obj as FilterConditionViewModel);
        }

        private void ApplyFilter(object obj)
        {
            var filter = new global::Stats.StatsDataModel.Stats.Filter.Filter();
            filter.IncludeDependentStats = IncludeDependentStats;

            // Every row is committed, even invalid ones, so their models keep the edited values.
            // Only valid conditions are cloned into the new filter, so a panel of only invalid
            // rows applies a filter with no conditions.
            foreach (var conditionVm in Items)
            {
                conditionVm.CommitChanges();
                if (conditionVm.Model.IsValid)
                {
                    filter.Conditions.Add(conditionVm.Model.Clone());
                }
            }

            // Applied as a command so it can be undone; without an active document nothing is
            // applied.
            if (ActiveDocument == null) return;
            ActiveDocument.Commands.Do(new ChangeStatsFilterCommand(ActiveDocument.Stats, filter));
        }
    }
}
