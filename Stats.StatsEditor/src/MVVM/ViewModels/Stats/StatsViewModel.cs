/*
 * Keeps one row view model per stat object and mirrors the document into those rows. SyncToModel
 * runs at construction and on the document's ModifiedStatusChanged. It drops rows whose stat
 * objects are gone, adds new ones, re-applies the filter when needed, refreshes each row and the
 * selection set, and then raises its events. Dropping a row, moving focus, sorting and recoloring
 * never edit rows directly. They go through the document, and the change returns through
 * SyncToModel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using BelraLor;
using BelraLor.Commands;
using BelraLor.Containers;
using Stats.StatsDataModel.Stats.Definitions.Fields;
using Stats.StatsDataModel.Stats.Fields;
using Stats.StatsDataModel.Stats.Object;
using Stats.StatsEditor.Commands;
using Stats.StatsEditor.Documents;
using Stats.StatsEditor.MVVM.ViewModels.Stats.Definitions;
using Stats.StatsEditor.MVVM.ViewModels.Stats.Object;
using UiLibrary.Commands;
using StatsFilter = Stats.StatsDataModel.Stats.Filter.Filter;

namespace Stats.StatsEditor.MVVM.ViewModels.Stats
{
    /// <summary>
    /// The main grid's view model: one row per stat object of the document, the columns of its
    /// definition, the current row and the selection. Every command on the document's stack
    /// re-syncs the rows; a new filter of the stats is applied to the rows' visibility and a new
    /// sort field re-sorts them.
    /// </summary>
    public sealed class StatsViewModel : AbstractViewModel
    {
        /// <summary>
        /// Maps each stat object to its row. SyncToModel keeps it in step with Items and compares
        /// it against the document's stat objects.
        /// </summary>
        private readonly Dictionary<StatObject, StatObjectViewModel> m_Rows = new Dictionary<StatObject, StatObjectViewModel>();
        /// <summary>
        /// The filter last applied to row visibility; a different filter on the stats leads to a
        /// new ApplyFilter.
        /// </summary>
        private StatsFilter m_AppliedFilter;
        /// <summary>
        /// The sorting field seen at the last sync, used to detect a sort change and raise
        /// SortingChanged once.
        /// </summary>
        private StatObjectFieldDefinition m_SortingField;
        private StatObjectViewModel m_CurrentStatObject;

        public StatsDocument Document { get; }

        public StatObjectDefinitionViewModel Definition { get; }

        public ObservableCollection<StatObjectViewModel> Items { get; } = new ObservableCollection<StatObjectViewModel>();

        public ObservableHashSet<object> SelectedStatsObjects { get; } = new ObservableHashSet<object>();

        public StatObjectViewModel CurrentStatObject
        {
            get { return m_CurrentStatObject; }
            set
            {
                // PropertyChanged is raised only on an actual change, while SyncToModel sets the
                // backing field itself and always raises it.
                if (value == m_CurrentStatObject)
                {
                    return;
                }

                m_CurrentStatObject = value;
                OnPropertyChanged(nameof(CurrentStatObject));
            }
        }

        /// <summary>
        /// The grid's current column: an index into Definition.Items.
        /// </summary>
        public int CurrentColumnIndex { get; set; } = -1;

        public bool IsSorted => Document.Stats.SortingFieldDefinition != null;

        public float HorizontalScrollViewOffset { get; set; }

        public float VerticalScrollViewOffset { get; set; }

        public event EventHandler FilterChanged;
        public event EventHandler StatsAdded;
        public event EventHandler SortingChanged;

        /// <summary>
        /// The grid ran a selection: its current row and column become the document's current
        /// cell, the only selected row (an undoable step, as the document does it).
        /// </summary>
        public ICommand SelectionChangedCommand => new DelegateCommand(obj => SelectCurrentCell(), obj => m_CurrentStatObject != null);

        public ICommand DropItemCommand => new DelegateCommand(DropItem, obj => !Document.IsReadOnly && obj is int[]);

        public ICommand MoveFocusForwardCommand => new DelegateCommand(obj => MoveCurrentField(1));

        public ICommand MoveFocusBackwardCommand => new DelegateCommand(obj => MoveCurrentField(-1));

        public ICommand MoveFocusUpCommand => new DelegateCommand(obj => MoveCurrentRow(-1));

        public ICommand MoveFocusDownCommand => new DelegateCommand(obj => MoveCurrentRow(1));

        public ICommand ChangeSelectedRowsBackgroundCommand => new DelegateCommand(ChangeSelectedRowsBackground, obj => !Document.IsReadOnly);

        public ICommand ChangeSelectedCellBackgroundCommand => new DelegateCommand(ChangeSelectedCellBackground, obj => !Document.IsReadOnly && CurrentField != null);

        public ICommand RemoveSelectedRowsCommand => new DelegateCommand(obj => Document.RemoveSelectedStats(), obj => Document.CanRemove());

        public ICommand SortByColumnNameAscendingCommand => new DelegateCommand(obj => SortByColumnName(obj, StatObjectFieldDefinition.ESortOrder.Ascending), obj => FieldByColumnName(obj) != null);

        public ICommand SortByColumnNameDescendingCommand => new DelegateCommand(obj => SortByColumnName(obj, StatObjectFieldDefinition.ESortOrder.Descending), obj => FieldByColumnName(obj) != null);

        public ICommand ClearColumnSortCommand => new DelegateCommand(obj => SortByColumnName(obj, StatObjectFieldDefinition.ESortOrder.None), obj => FieldByColumnName(obj) != null);

        private StatObjectField CurrentField
        {
            get
            {
                var stats = Document.Stats;
                // Null when there is no current stat object or none of its fields has the current
                // index; the cell color command is disabled in that case.
                return stats.CurrentStatObject?.Container.Items.Values.FirstOrDefault(field => field.Index == stats.CurrentFieldIndex);
            }
        }

        public StatsViewModel(StatsDocument document)
        {
            Document = document ?? throw new ArgumentNullException(nameof(document));
            Definition = new StatObjectDefinitionViewModel(document);
            // Taken from the document now, so the first sync does not report a sorting change.
            m_SortingField = document.Stats.SortingFieldDefinition;

            Document.ModifiedStatusChanged += (sender, args) => SyncToModel();
            SyncToModel();
        }

        public void SyncToModel()
        {
            var stats = Document.Stats;
            var models = new HashSet<StatObject>(stats.Container.Items.Values);

            // ToList collects the removed keys first, because m_Rows is changed inside the loop
            // and a dictionary cannot be modified while it is enumerated.
            foreach (var removed in m_Rows.Keys.Where(model => !models.Contains(model)).ToList())
            {
                Items.Remove(m_Rows[removed]);
                SelectedStatsObjects.Remove(m_Rows[removed]);
                m_Rows.Remove(removed);
            }

            var added = false;
            // New rows are appended in VisibleIndex order: new objects at 5 and 2 are added as 2,
            // then 5.
            foreach (var model in models.Where(model => !m_Rows.ContainsKey(model)).OrderBy(model => model.VisibleIndex))
            {
                var row = new StatObjectViewModel(model, Definition, Document);
                m_Rows.Add(model, row);
                Items.Add(row);
                added = true;
            }

            // Added rows need a visibility too, so the filter runs for them even when the filter
            // itself is unchanged.
            var filterChanged = stats.Filter != m_AppliedFilter;
            if (filterChanged || added)
            {
                ApplyFilter(stats.Filter);
            }

            // The selection set mirrors each row's IsSelected only after that row has synced.
            foreach (var row in Items)
            {
                row.SyncToModel();
                if (row.IsSelected)
                {
                    SelectedStatsObjects.Add(row);
                }
                else
                {
                    SelectedStatsObjects.Remove(row);
                }
            }

            // A current stat object without a row, or no current stat object at all, gives null.
            m_CurrentStatObject = stats.CurrentStatObject != null && m_Rows.TryGetValue(stats.CurrentStatObject, out var current) ? current : null;
            OnPropertyChanged(nameof(CurrentStatObject));

            // Events fire only once rows, filter, selection and current row agree with the
            // document.
            if (added)
            {
                StatsAdded?.Invoke(this, EventArgs.Empty);
            }

            if (filterChanged)
            {
                FilterChanged?.Invoke(this, EventArgs.Empty);
            }

            if (stats.SortingFieldDefinition != m_SortingField)
            {
                m_SortingField = stats.SortingFieldDefinition;
                OnPropertyChanged(nameof(IsSorted));
                SortingChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// A row is shown when the filter accepts it; with dependent stats included, a substat is
        /// also shown when the filter accepts its base class.
        /// </summary>
        private void ApplyFilter(StatsFilter filter)
        {
            m_AppliedFilter = filter;
            // Without a filter, every row is accepted.
            var accepts = filter?.GetFilterFunc() ?? (stat => true);
            foreach (var model in m_Rows.Keys)
            {
                model.IsVisible = accepts(model) ||
                    (filter?.IncludeDependentStats == true && model.IsSubStat && model.BaseClass != null && accepts(model.BaseClass));
            }
        }

        /// <summary>
        /// Moves the dragged row (first index, in displayed order) to the drop row's position
        /// (second index); the rows between shift by one.
        /// </summary>
        private void DropItem(object obj)
        {
            var indexes = (int[])obj;
            // The indexes refer only to visible rows in displayed order; an out-of-range index
            // ends the drop with no change.
            var ordered = Items.Where(row => row.IsVisible).OrderBy(row => row.VisibleIndex).ToList();
            if (indexes[0] < 0 || indexes[0] >= ordered.Count || indexes[1] < 0 || indexes[1] >= ordered.Count)
            {
                return;
            }

            var moved = ordered[indexes[0]];
            // The reorder runs over all rows, hidden ones included, so hidden rows keep their
            // relative places.
            var all = Items.OrderBy(row => row.VisibleIndex).Select(row => row.Model).ToList();
            all.Remove(moved.Model);
            // With visible A, B, C, D, dragging 0 onto 2 removes A and inserts it after C, giving
            // B, C, A, D. Dragging 2 onto 0 inserts C before A, giving C, A, B, D. Dropping a row
            // onto itself restores the order, so no command is made.
            all.Insert(all.IndexOf(ordered[indexes[1]].Model) + (indexes[1] > indexes[0] ? 1 : 0), moved.Model);

            var commands = new List<Command>();
            for (int i = 0; i < all.Count; i++)
            {
                // Only rows whose Index or VisibleIndex differs from their new position get a
                // command, and these commands are pushed together as one named step.
                if (all[i].Index != (uint)i || all[i].VisibleIndex != (uint)i)
                {
                    commands.Add(new ChangeStatObjectIndexCommand(all[i], (uint)i));
                }
            }

            if (commands.Any())
            {
                Document.Commands.Do(new Command($"Move {moved.Name}", true, commands.ToArray()));
            }
        }

        private void SelectCurrentCell()
        {
            var stats = Document.Stats;
            // An out-of-range column, such as -1 before any column is current, keeps the
            // document's current field.
            var fieldIndex = CurrentColumnIndex >= 0 && CurrentColumnIndex < Definition.Items.Count
                ? Convert.ToInt32(Definition.Items[CurrentColumnIndex].Model.Index)
                : stats.CurrentFieldIndex;
            var model = m_CurrentStatObject.Model;
            // SetCurrentField runs only when the row or the field differs, or when the selection
            // is not exactly the current stat object; selecting the same cell again pushes
            // nothing.
            if (model != stats.CurrentStatObject || fieldIndex != stats.CurrentFieldIndex
                || stats.Container.Items.Values.Any(stat => stat.IsSelected != (stat == model)))
            {
                Document.SetCurrentField(model, fieldIndex);
            }
        }

        private void MoveCurrentField(int step)
        {
            var current = Document.Stats.CurrentStatObject;
            if (current == null)
            {
                return;
            }

            // The stat object supplies the next or previous non-empty field; when it has none, the
            // current field stays.
            var field = step > 0 ? current.GetNextNonEmptyField(Document.Stats.CurrentFieldIndex) : current.GetPrevNonEmptyField(Document.Stats.CurrentFieldIndex);
            if (field != null)
            {
                Document.SetCurrentField(current, Convert.ToInt32(field.Index));
            }
        }

        private void MoveCurrentRow(int step)
        {
            var ordered = Items.Where(row => row.IsVisible).OrderBy(row => row.VisibleIndex).ToList();
            // When the current row is not among the visible ones, IndexOf gives -1: moving down
            // then lands on the first visible row, and moving up does nothing.
            var position = ordered.IndexOf(m_CurrentStatObject) + step;
            if (position >= 0 && position < ordered.Count)
            {
                // The field index is carried over, so the column stays the same.
                Document.SetCurrentField(ordered[position].Model, Document.Stats.CurrentFieldIndex);
            }
        }

        /// <summary>
        /// The column name is the column's title, the field definition's display name.
        /// </summary>
        private StatObjectFieldDefinition FieldByColumnName(object columnName)
        {
            return Definition.Items.FirstOrDefault(item => item.DisplayName == columnName as string)?.Model;
        }

        private void SortByColumnName(object columnName, StatObjectFieldDefinition.ESortOrder order)
        {
            // ClearColumnSortCommand passes ESortOrder.None here to remove the sort on that
            // column.
            Document.Commands.Do(new ChangeSortFieldNameCommand(Document.Stats, FieldByColumnName(columnName), order));
        }

        private void ChangeSelectedRowsBackground(object obj)
        {
            var color = ColorString(obj as Color?);
            // Every selected stat object in the document is recolored, hidden ones too; when none
            // is selected, no command is pushed.
            var commands = Document.Stats.Container.Items.Values.Where(stat => stat.IsSelected)
                .Select(stat => (Command)new ChangeStatObjectColorCommand(stat, color)).ToArray();
            if (commands.Any())
            {
                Document.Commands.Do(new Command("Change rows color", true, commands));
            }
        }

        private void ChangeSelectedCellBackground(object obj)
        {
            Document.Commands.Do(new ChangeStatObjectFieldColorCommand(CurrentField, ColorString(obj as Color?)));
        }

        private static string ColorString(Color? color)
        {
            // Alpha is dropped: R=255, G=128, B=0 gives "#FF8000", and a parameter that is not a
            // Color gives an empty string.
            return color.HasValue ? $"#{color.Value.R:X2}{color.Value.G:X2}{color.Value.B:X2}" : string.Empty;
        }
    }
}
