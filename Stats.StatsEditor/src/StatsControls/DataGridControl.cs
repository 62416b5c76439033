/*
 * Extends the Xceed grid so a view model can bind its selection, current item and current column.
 * Grid selection changes are copied into the SelectedObjects set, and add or remove notifications
 * from that set are copied back into SelectedItems, with Contains checks on both sides so neither
 * echoes the other. CurrentObject and CurrentColumnIndex follow CurrentItem and CurrentColumn the
 * same way, with equality checks ending the round trip. SelectionChangedCommand runs after
 * mouse-up, right-click, select-all and focus gained without a pressed mouse button.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using BelraLor;
using BelraLor.Containers;
using Xceed.Wpf.DataGrid;
using Xceed.Wpf.DataGrid.Views;
using CommandBinding = System.Windows.Input.CommandBinding;
using DataGridRow = Stats.StatsEditor.MVVM.Controls.DataGridRow;

namespace StatsControls
{
    public class DataGridControl : Xceed.Wpf.DataGrid.DataGridControl
    {
        /// <summary>
        /// Notified after selection or current cell changes; ProcessSelectionAndCurrentChanges
        /// decides when it runs.
        /// </summary>
        public static readonly DependencyProperty SelectionChangedCommandProperty = DependencyProperty.Register("SelectionChangedCommand", typeof(ICommand), typeof(DataGridControl), new PropertyMetadata(null));

        public ICommand SelectionChangedCommand
        {
            get { return (ICommand)GetValue(SelectionChangedCommandProperty); }
            set { SetValue(SelectionChangedCommandProperty, value); }
        }

        /// <summary>
        /// The default ObservableHashSet is created once in the metadata and shared, so each grid
        /// sets its own instance in the constructor.
        /// </summary>
        public static DependencyProperty SelectedObjectsProperty =
            DependencyProperty.Register("SelectedObjects", typeof(ObservableHashSet<object>), typeof(DataGridControl),
                                        new UIPropertyMetadata(new ObservableHashSet<object>(),
                                                        SelectedObjectsPropertyChangedCallback));

        public ObservableHashSet<object> SelectedObjects
        {
            get { return (ObservableHashSet<object>)GetValue(SelectedObjectsProperty); }
            set
            {
                SetValue(SelectedObjectsProperty, value);
            }
        }

        /// <summary>
        /// Runs when the whole set is replaced, including the replacement made in the constructor;
        /// it moves the CollectionChanged subscription from the old set to the new one and rebuilds
        /// the grid selection from the new set.
        /// </summary>
        private static void SelectedObjectsPropertyChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var dataGrid = sender as DataGridControl;
            if (dataGrid != null)
            {
                // process collection replacement, clear current collection of selected items and fill with new selected items
                var oldSelectedStat = args.OldValue as INotifyCollectionChanged;
                if (oldSelectedStat != null)
                {
                    oldSelectedStat.CollectionChanged -= dataGrid.SelectedObjecsCollectionChanged;
                }

                // The property already holds the new value here, so ToList copies the new set
                // before the grid selection is cleared; if it is null, the new value is not a
                // collection either and the loop below is skipped.
                var newObjects = dataGrid.SelectedObjects?.ToList();
                dataGrid.SelectedItems.Clear();

                var newSelectedStat = args.NewValue as INotifyCollectionChanged;
                if (newSelectedStat != null)
                {
                    newSelectedStat.CollectionChanged += dataGrid.SelectedObjecsCollectionChanged;

                    // Uses the contents of the new set as they were before the grid was cleared.
                    foreach (var obj in newObjects)
                    {
                        dataGrid.SelectedItems.Add(obj);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors incremental changes of SelectedObjects into the grid: added items are selected
        /// and scrolled into view, removed items are deselected. The Contains checks skip items
        /// already in the right state, such as items that reached the set through
        /// OnSelectionChanged. Replace and Reset throw, so the set may only change by adding and
        /// removing items.
        /// </summary>
        private void SelectedObjecsCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var item in args.NewItems)
                    {
                        if (!SelectedItems.Contains(item))
                        {
                            SelectedItems.Add(item);
                            BringItemIntoView(item);
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (var item in args.OldItems)
                    {
                        if (SelectedItems.Contains(item))
                        {
                            SelectedItems.Remove(item);
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Reset:
                    throw new NotImplementedException(string.Format("Changing of selected stats collection with {0} not implemented!", args.Action));

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public static readonly DependencyProperty CurrentObjectProperty =
            DependencyProperty.Register("CurrentObject", typeof(object), typeof(DataGridControl),
                                        new UIPropertyMetadata(null, PropertyChangedCallback));

        public object CurrentObject
        {
            get { return GetValue(CurrentObjectProperty); }
            set { SetValue(CurrentObjectProperty, value); }
        }

        private static void PropertyChangedCallback(DependencyObject dependencyObject,
                        DependencyPropertyChangedEventArgs args)
        {
            var dataGrid = dependencyObject as DataGridControl;
            // This inequality check and the one in OnCurrentChanged keep each side from writing a
            // value the other already holds, so the two updates cannot bounce back and forth.
            if (dataGrid != null && dataGrid.CurrentItem != args.NewValue)
            {
                dataGrid.CurrentItem = args.NewValue;
            }
        }

        /// <summary>
        /// Position of CurrentColumn in Columns, with -1 meaning no current column; for example 2
        /// selects Columns[2], and -1 sets CurrentColumn to null.
        /// </summary>
        public static readonly DependencyProperty CurrentColumnIndexProperty =
            DependencyProperty.Register("CurrentColumnIndex", typeof(int), typeof(DataGridControl),
                                        new UIPropertyMetadata(-1, CurrentColumnIndexPropertyChangedCallback));

        public int CurrentColumnIndex
        {
            get { return (int)GetValue(CurrentColumnIndexProperty); }
            set
            {
                // Comparing with the stored value makes CurrentColumnIndexChanged fire only on a
                // real change, and raising it after SetValue lets listeners read the new index.
                var oldIndex = (int)GetValue(CurrentColumnIndexProperty);
                if (value != oldIndex)
                {
                    SetValue(CurrentColumnIndexProperty, value);
                    CurrentColumnIndexChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler CurrentColumnIndexChanged;

        private static void CurrentColumnIndexPropertyChangedCallback(DependencyObject dependencyObject,
                        DependencyPropertyChangedEventArgs args)
        {
            var dataGrid = dependencyObject as DataGridControl;
            // Skips the update when CurrentColumn already sits at the new index, which is the case
            // when the change came from OnPropertyChanged.
            if (dataGrid != null && dataGrid.Columns.IndexOf(dataGrid.CurrentColumn) != (int)args.NewValue)
            {
                var i = (int) args.NewValue;
                dataGrid.CurrentColumn = i != -1 ? dataGrid.Columns[i] : null;
            }
        }

        public static readonly DependencyProperty SortByColumnNameAscendingCommandProperty = DependencyProperty.Register("SortByColumnNameAscendingCommand", typeof(ICommand), typeof(DataGridControl), new PropertyMetadata(null));

        public ICommand SortByColumnNameAscendingCommand
        {
            get { return (ICommand)GetValue(SortByColumnNameAscendingCommandProperty); }
            set { SetValue(SortByColumnNameAscendingCommandProperty, value); }
        }

        public static readonly DependencyProperty SortByColumnNameDescendingCommandProperty = DependencyProperty.Register("SortByColumnNameDescendingCommand", typeof(ICommand), typeof(DataGridControl), new PropertyMetadata(null));

        public ICommand SortByColumnNameDescendingCommand
        {
            get { return (ICommand)GetValue(SortByColumnNameDescendingCommandProperty); }
            set { SetValue(SortByColumnNameDescendingCommandProperty, value); }
        }

        public static readonly DependencyProperty ClearColumnSortCommandProperty = DependencyProperty.Register("ClearColumnSortCommand", typeof(ICommand), typeof(DataGridControl), new PropertyMetadata(null));

        public ICommand ClearColumnSortCommand
        {
            get { return (ICommand)GetValue(ClearColumnSortCommandProperty); }
            set { SetValue(ClearColumnSortCommandProperty, value); }
        }

        public static readonly DependencyProperty ColumnsVisiblePositionsChangedCommandProperty = DependencyProperty.Register("ColumnsVisiblePositionsChangedCommand", typeof(ICommand), typeof(DataGridControl), new PropertyMetadata(null));

        public ICommand ColumnsVisiblePositionsChangedCommand
        {
            get { return (ICommand)GetValue(ColumnsVisiblePositionsChangedCommandProperty); }
            set { SetValue(ColumnsVisiblePositionsChangedCommandProperty, value); }
        }

        public static readonly DependencyProperty RemoveSelectedRowsCommandProperty = DependencyProperty.Register("RemoveSelectedRowsCommand", typeof(ICommand), typeof(DataGridControl), new PropertyMetadata(null));
        public static readonly DependencyProperty SelectedColumnIndexProperty = DependencyProperty.Register("SelectedColumnIndex", typeof(int), typeof(DataGridControl), new PropertyMetadata(0));

        public ICommand RemoveSelectedRowsCommand
        {
            get { return (ICommand)GetValue(RemoveSelectedRowsCommandProperty); }
            set { SetValue(RemoveSelectedRowsCommandProperty, value); }
        }

        public int SelectedColumnIndex
        {
            get { return (int)GetValue(SelectedColumnIndexProperty); }
            set { SetValue(SelectedColumnIndexProperty, value); }
        }

        public DataGridControl()
        {
            SelectionChanged += OnSelectionChanged;
            CurrentChanged += OnCurrentChanged;
            PropertyChanged += OnPropertyChanged;
            // Runs SelectedObjectsPropertyChangedCallback, which attaches the CollectionChanged
            // handler to this grid's own set; the shared metadata default never triggers that
            // callback, so without this line changes to the default set would not reach the grid.
            SetCurrentValue(SelectedObjectsProperty, new ObservableHashSet<object>());

            // Only bindings already present in CommandBindings when the constructor runs are seen;
            // the SelectAll one gets an extra Executed handler so select-all also runs
            // SelectionChangedCommand.
            var cmdBindings = CommandBindings.OfType<CommandBinding>();

            foreach (var commandBinding in cmdBindings)
            {
                if (commandBinding.Command == ApplicationCommands.SelectAll)
                {
                    commandBinding.Executed += SelectAllCommandBindingOnExecuted;
                }
            }
        }

        private void SelectAllCommandBindingOnExecuted(object o,
                         ExecutedRoutedEventArgs executedRoutedEventArgs)
        {
            ProcessSelectionAndCurrentChanges();
        }

        /// <summary>
        /// Grid changes of CurrentColumn arrive as a PropertyChanged notification and are written
        /// through the CurrentColumnIndex wrapper, so CurrentColumnIndexChanged fires too; a column
        /// not in Columns gives -1.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "CurrentColumn")
            {
                CurrentColumnIndex = Columns.IndexOf(CurrentColumn);
            }
        }

        private void OnCurrentChanged(object sender, DataGridCurrentChangedEventArgs args)
        {
            if (args.NewCurrent != CurrentObject)
            {
                CurrentObject = args.NewCurrent;
            }
        }

        /// <summary>
        /// Copies grid selection changes from every selection range into SelectedObjects. Both
        /// queries are deferred and re-check Contains each time they are enumerated, so items
        /// already in the set are not added again and items missing from it are not removed.
        /// </summary>
        private void OnSelectionChanged(object sender, DataGridSelectionChangedEventArgs args)
        {
            var addeditems =
                  from info in args.SelectionInfos
                  from item in info.AddedItems
                  where !SelectedObjects.Contains(item)
                  select item;

            if (addeditems.Any())
            {
                SelectedObjects.AddRange(addeditems);
            }

            var removeditems =
               from info in args.SelectionInfos 
               from item in info.RemovedItems 
               where SelectedObjects.Contains(item)
               select item;

            if (removeditems.Any())
            {
                SelectedObjects.RemoveRange(removeditems);
            }
        }

        /// <summary>
        /// True while the left or right mouse button is down, which tells focus changes caused by a
        /// click from keyboard ones.
        /// </summary>
        private bool SelectionStartedByMouse
        {
            get
            {
                return Mouse.LeftButton == MouseButtonState.Pressed ||
                       Mouse.RightButton == MouseButtonState.Pressed;
            }
        }

        /// <summary>
        /// Focus gained by keyboard reports the selection at once; focus gained by a click is left
        /// to OnMouseLeftButtonUp or the right-click handler, so one click does not run the command
        /// twice.
        /// </summary>
        protected override void OnPreviewGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnPreviewGotKeyboardFocus(e);
            if (!SelectionStartedByMouse)
            {
                ProcessSelectionAndCurrentChanges();
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            ProcessSelectionAndCurrentChanges();
        }

        /// <summary>
        /// A null command, or CanExecute(null) returning false, skips the call.
        /// </summary>
        private void ProcessSelectionAndCurrentChanges()
        {
            if (SelectionChangedCommand?.CanExecute(null) ?? false)
            {
                SelectionChangedCommand.Execute(null);
            }
        }

        /// <summary>
        /// Rows are created as the editor's DataGridRow type aliased above, the type
        /// OnPreviewMouseRightButtonDown looks for among a clicked element's parents.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new DataGridRow();
        }

        /// <summary>
        /// Makes right-click act on the clicked cell: it becomes the current column and item, and
        /// its row replaces the selection unless already selected, so a right-click inside a
        /// multi-row selection keeps it. Clicks outside a cell of a row return early and run no
        /// command.
        /// </summary>
        protected override void OnPreviewMouseRightButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseRightButtonDown(e);
 
            var dataGridCell = (e.OriginalSource as DependencyObject).GetParentOfType<Stats.StatsEditor.MVVM.Controls.DataGridCell>();
            var dataGridRow = dataGridCell?.GetParentOfType<Stats.StatsEditor.MVVM.Controls.DataGridRow>();
            if (dataGridCell == null || dataGridRow == null) return;
            CurrentColumn = dataGridCell.ParentColumn;
            CurrentItem = dataGridRow.DataContext;
            if (!SelectedItems.Contains(dataGridRow.DataContext))
            {
                SelectedItem = dataGridRow.DataContext;
            }

            ProcessSelectionAndCurrentChanges();
        }
    }
}
