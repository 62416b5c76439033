/*
 * Code-behind for a WPF view that lists stat objects in an Xceed data grid whose columns are built
 * at run time from a definition view model. Setting ColumnDefinitions rebuilds the columns, one
 * per definition item, and binds each column's position, visibility, colors, width and matching
 * flag to that item. Keyboard focus moves, color changes and row drag-and-drop are forwarded to
 * command properties that the host binds, so the view model does the actual work. When a new data
 * context arrives, the view subscribes to its filter, add and sort events and refreshes the
 * collection view, restoring the selection if the refresh cleared it. Scroll offsets are copied
 * into the view model on lost focus and reapplied once a new items source has loaded.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using BelraLor;
using AlnoTix;
using Stats.StatsEditor.MVVM.Controls;
using Stats.StatsEditor.MVVM.ViewModels.Stats;
using Stats.StatsEditor.MVVM.ViewModels.Stats.Definitions;
using Stats.StatsEditor.MVVM.ViewModels.Stats.Object;
using StatsControls;
using UiLibrary;
using Xceed.Wpf.DataGrid;
using Xceed.Wpf.DataGrid.Views;
using Xceed.Wpf.Toolkit;
using MessageBox = System.Windows.MessageBox;
using ColorPicker = Xceed.Wpf.Toolkit.ColorPicker;

namespace Stats.StatsEditor.MVVM.Views.Stats
{
    /// <summary>
    ///     Interaction logic for StatsView.xaml
    /// </summary>
    public sealed partial class StatsView
    {
        #region Properties
        /// <summary>
        /// When true, OnRowDrop ignores drops, so rows cannot be reordered by dragging. It defaults
        /// to false, so dropping works until the host sets it.
        /// </summary>
        public static readonly DependencyProperty IsSortedProperty = DependencyProperty.Register(
            "IsSorted", typeof(bool), typeof(StatsView),
            new PropertyMetadata(false));

        public bool IsSorted
        {
            get => (bool)GetValue(IsSortedProperty);
            set => SetValue(IsSortedProperty, value);
        }

        /// <summary>
        /// Receives an int[2] of {dragged index, target index} from OnRowDrop. Both are positions
        /// in the grid's Items collection, not indexes into the underlying source.
        /// </summary>
        public static readonly DependencyProperty DropItemCommandProperty = DependencyProperty.Register(
            "DropItemCommand", typeof(ICommand), typeof(StatsView),
            new PropertyMetadata(null));

        public ICommand DropItemCommand
        {
            get => (ICommand)GetValue(DropItemCommandProperty);
            set => SetValue(DropItemCommandProperty, value);
        }

        /// <summary>
        /// The four focus commands are run by the class-level handlers in the static constructor
        /// with a null parameter, so the command alone must work out where to move from the current
        /// cell.
        /// </summary>
        public static readonly DependencyProperty MoveFocusForwardCommandProperty = DependencyProperty.Register(
            "MoveFocusForwardCommand", typeof(ICommand), typeof(StatsView),
            new PropertyMetadata(null));

        public ICommand MoveFocusForwardCommand
        {
            get => (ICommand)GetValue(MoveFocusForwardCommandProperty);
            set => SetValue(MoveFocusForwardCommandProperty, value);
        }
        
        public static readonly DependencyProperty MoveFocusBackwardCommandProperty = DependencyProperty.Register(
            "MoveFocusBackwardCommand", typeof(ICommand), typeof(StatsView),
            new PropertyMetadata(null));

        public ICommand MoveFocusBackwardCommand
        {
            get => (ICommand)GetValue(MoveFocusBackwardCommandProperty);
            set => SetValue(MoveFocusBackwardCommandProperty, value);
        }
        
        public static readonly DependencyProperty MoveFocusUpCommandProperty = DependencyProperty.Register(
            "MoveFocusUpCommand", typeof(ICommand), typeof(StatsView),
            new PropertyMetadata(null));

        public ICommand MoveFocusUpCommand
        {
            get => (ICommand)GetValue(MoveFocusUpCommandProperty);
            set => SetValue(MoveFocusUpCommandProperty, value);
        }
        
        public static readonly DependencyProperty MoveFocusDownCommandProperty = DependencyProperty.Register(
            "MoveFocusDownCommand", typeof(ICommand), typeof(StatsView),
            new PropertyMetadata(null));

        public ICommand MoveFocusDownCommand
        {
            get => (ICommand)GetValue(MoveFocusDownCommandProperty);
            set => SetValue(MoveFocusDownCommandProperty, value);
        }

        /// <summary>
        /// Receives the row color picker's SelectedColor, a nullable Color, both in CanExecute and
        /// in Execute.
        /// </summary>
        public static readonly DependencyProperty ChangeSelectedRowsBackgroundCommandProperty =
            DependencyProperty.Register(
                "ChangeSelectedRowsBackgroundCommand", typeof(ICommand), typeof(StatsView),
                new PropertyMetadata(null));

        public ICommand ChangeSelectedRowsBackgroundCommand
        {
            get => (ICommand)GetValue(ChangeSelectedRowsBackgroundCommandProperty);
            set => SetValue(ChangeSelectedRowsBackgroundCommandProperty, value);
        }

        /// <summary>
        /// Receives the cell color picker's SelectedColor in the same way as the row command above.
        /// </summary>
        public static readonly DependencyProperty ChangeSelectedCellBackgroundCommandProperty =
            DependencyProperty.Register(
                "ChangeSelectedCellBackgroundCommand", typeof(ICommand), typeof(StatsView),
                new PropertyMetadata(null));

        public ICommand ChangeSelectedCellBackgroundCommand
        {
            get => (ICommand)GetValue(ChangeSelectedCellBackgroundCommandProperty);
            set => SetValue(ChangeSelectedCellBackgroundCommandProperty, value);
        }

        /// <summary>
        /// Setting a non-null definition rebuilds every grid column through
        /// PropertyChangedCallback. Setting null leaves the existing columns in place.
        /// </summary>
        public static readonly DependencyProperty ColumnDefinitionsProperty = DependencyProperty.Register(
            "ColumnDefinitions", typeof(StatObjectDefinitionViewModel),
            typeof(StatsView),
            new FrameworkPropertyMetadata(null, PropertyChangedCallback));

        public StatObjectDefinitionViewModel ColumnDefinitions
        {
            get => (StatObjectDefinitionViewModel)GetValue(ColumnDefinitionsProperty);
            set => SetValue(ColumnDefinitionsProperty, value);
        }

        /// <summary>
        /// This callback is static and shared by all instances, so the sender test recovers the
        /// view whose property changed. Null values are skipped.
        /// </summary>
        private static void PropertyChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (sender is StatsView grid && args.NewValue != null)
            {
                grid.InitializeDataGrid(args.NewValue as StatObjectDefinitionViewModel);
            }
        }

        /// <summary>
        /// Holds the Content of the grid cell at the current row and column, as set by
        /// SyncCurrentCellDataContext. It is null when no cell can be resolved.
        /// </summary>
        public static readonly DependencyProperty CurrentCellDataContextProperty = DependencyProperty.Register(
            "CurrentCellDataContext", typeof(object), typeof(StatsView),
            new PropertyMetadata(null));

        public object CurrentCellDataContext
        {
            get => GetValue(CurrentCellDataContextProperty);
            set => SetValue(CurrentCellDataContextProperty, value);
        }
        #endregion

        #region Static constructors and events
        /// <summary>
        /// Class command bindings apply per type, so every TableflowViewItemsHost routes the four
        /// MoveFocus component commands to these handlers. Each handler then looks for the
        /// StatsView above that host and runs the matching bound command.
        /// </summary>
        static StatsView()
        {
            CommandManager.RegisterClassCommandBinding(typeof(TableflowViewItemsHost),
                new CommandBinding(ComponentCommands.MoveFocusForward, MoveFocusForwardExecuted,
                    MoveFocusForwardCanExecute));

            CommandManager.RegisterClassCommandBinding(typeof(TableflowViewItemsHost),
                new CommandBinding(ComponentCommands.MoveFocusBack, MoveFocusBackExecuted,
                    MoveFocusBackCanExecute));

            CommandManager.RegisterClassCommandBinding(typeof(TableflowViewItemsHost),
                new CommandBinding(ComponentCommands.MoveFocusUp, MoveFocusUpExecuted, MoveFocusUpCanExecute));

            CommandManager.RegisterClassCommandBinding(typeof(TableflowViewItemsHost),
                new CommandBinding(ComponentCommands.MoveFocusDown, MoveFocusDownExecuted, MoveFocusDownCanExecute));
        }

        /// <summary>
        /// The sender is the items host the command was raised on. The null-conditional calls make
        /// this a no-op when no enclosing StatsView is found or no command is bound.
        /// </summary>
        private static void MoveFocusDownExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var tableFlowView = sender as DependencyObject;
            var view = tableFlowView.GetParentOfType<StatsView>();
            view?.MoveFocusDownCommand?.Execute(null);
        }

        /// <summary>
        /// Reports the command as executable whenever it is raised on an items host. It does not
        /// check whether the enclosing view has a command bound.
        /// </summary>
        private static void MoveFocusDownCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = sender is TableflowViewItemsHost;
        }

        private static void MoveFocusUpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var tableFlowView = sender as DependencyObject;
            var view = tableFlowView.GetParentOfType<StatsView>();
            view?.MoveFocusUpCommand?.Execute(null);
        }

        private static void MoveFocusUpCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = sender is TableflowViewItemsHost;
        }

        /// <summary>
        /// MoveFocusBack maps to the view's MoveFocusBackwardCommand. The names differ here, unlike
        /// the other three.
        /// </summary>
        private static void MoveFocusBackExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var tableFlowView = sender as DependencyObject;
            var view = tableFlowView.GetParentOfType<StatsView>();
            view?.MoveFocusBackwardCommand?.Execute(null);
        }

        private static void MoveFocusBackCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = sender is TableflowViewItemsHost;
        }

        private static void MoveFocusForwardCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = sender is TableflowViewItemsHost;
        }

        private static void MoveFocusForwardExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var tableFlowView = sender as DependencyObject;
            var view = tableFlowView.GetParentOfType<StatsView>();
            view?.MoveFocusForwardCommand?.Execute(null);
        }
        #endregion

        /// <summary>
        /// This is null until the grid's ItemsSource is a DataGridCollectionView, which is why most
        /// callers use null-conditional access.
        /// </summary>
        public DataGridCollectionView CollectionView => DataGrid?.ItemsSource as DataGridCollectionView;

        /// <summary>
        /// Yields the definition of the current StatsViewModel, or null when the data context is of
        /// another type or unset.
        /// </summary>
        private StatObjectDefinitionViewModel StatObjectDefinitionViewModel =>
            (DataContext as StatsViewModel)?.Definition;

        #region Constructors
        public StatsView()
        {
            // The handlers below use DataGrid, a named XAML element, so they can only be attached
            // after InitializeComponent has created it.
            InitializeComponent();

            DataContextChanged += OnDataContextChanged;
            // LostFocus is a bubbling routed event, so it fires whenever focus leaves any element
            // inside the view, not only the view itself. Each time it fires, the current offsets
            // are copied to the view model.
            LostFocus += SaveScrollbarsPosition;
            DataGrid.ItemsSourceChangeCompleted += DataGridOnItemsSourceChangeCompleted;
            DataGrid.CurrentColumnIndexChanged += CurrentCellIndexChanged;
            DataGrid.CurrentChanged += CurrentRowChanged;
        }

        /// <summary>
        /// Runs each time the grid finishes switching to a new items source. The two bindings take
        /// DataContext as their fixed Source, so they keep pointing at the context present now
        /// until the next items source change replaces them.
        /// </summary>
        private void DataGridOnItemsSourceChangeCompleted(object sender, System.EventArgs eventArgs)
        {
            // Rows are ordered by each object's VisibleIndex. For example, objects with
            // VisibleIndex 2, 0 and 1 are listed in the order 0, 1, 2.
            CollectionView?.SortDescriptions.Add(new SortDescription("VisibleIndex", ListSortDirection.Ascending));

            var binding = new Binding
            {
                Path = new PropertyPath("SelectedStatsObjects"),
                Source = DataContext
            };
            BindingOperations.SetBinding(DataGrid, StatsControls.DataGridControl.SelectedObjectsProperty, binding);

            // The current object binding is TwoWay, so moving the current row in the grid updates
            // CurrentStatObject on the view model right away.
            binding = new Binding
            {
                Path = new PropertyPath("CurrentStatObject"),
                Source = DataContext,
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            BindingOperations.SetBinding(DataGrid, StatsControls.DataGridControl.CurrentObjectProperty, binding);

            // Layout is forced before the saved offsets are applied, so the scroll viewer works on
            // laid-out content rather than the state from before the source change.
            DataGrid.UpdateLayout();
            DataGrid.InvalidateVisual();
            SetScrollbarsPosition();
        }
        #endregion

        #region Events
        /// <summary>
        ///     Executes when the data context has changed.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            // Detaching from the old view model stops it from refreshing this grid after it has
            // been replaced. Without this, both the old and the new context would trigger
            // refreshes.
            if (args.OldValue is StatsViewModel oldViewModel)
            {
                oldViewModel.FilterChanged -= OnFilterChanged;
                oldViewModel.StatsAdded -= OnStatsAdded;
                oldViewModel.SortingChanged -= DataContextOnSortingChanged;
            }

            if (args.NewValue is StatsViewModel newViewModel)
            {
                newViewModel.FilterChanged += OnFilterChanged;
                newViewModel.StatsAdded += OnStatsAdded;
                newViewModel.SortingChanged += DataContextOnSortingChanged;
            }
        }

        /// <summary>
        /// Refresh re-runs the IsVisible filter and the VisibleIndex sort, so newly added objects
        /// show up in place.
        /// </summary>
        private void OnStatsAdded(object sender, System.EventArgs eventArgs)
        {
            CollectionView?.Refresh();
        }

        /// <summary>
        ///     Occurs when the user has changed a parameter for the statistic objects filter.
        /// </summary>
        private void OnFilterChanged(object sender, System.EventArgs e)
        {
            // The selection is snapshotted with ToList before Refresh, so the copy survives if the
            // refresh empties the grid's selection.
            var selectedObjects = DataGrid.SelectedObjects.ToList();
            CollectionView?.Refresh();

            // The old selection is put back only when the refresh left nothing selected and
            // something was selected before. A selection that survived the refresh is left as it
            // is.
            if (DataGrid.SelectedItems.Count == 0 && selectedObjects.Count != 0)
            {
                selectedObjects.ForEach(item => DataGrid.SelectedItems.Add(item));
            }
        }

        /// <summary>
        /// Repeats the OnFilterChanged snapshot, refresh and restore sequence, triggered by the
        /// view model's sorting change.
        /// </summary>
        private void DataContextOnSortingChanged(object sender, System.EventArgs eventArgs)
        {
            var selectedObjects = DataGrid.SelectedObjects.ToList();
            CollectionView?.Refresh();

            if (DataGrid.SelectedItems.Count == 0 && selectedObjects.Count != 0)
            {
                selectedObjects.ForEach(item => DataGrid.SelectedItems.Add(item));
            }
        }
        #endregion

        #region Initializers
        /// <summary>
        /// Dynamically initialize the DataGrid with the stat object properties.
        /// </summary>
        public void InitializeDataGrid(StatObjectDefinitionViewModel statObjectDefinitionViewModel)
        {
            // Both resource arrays are keyed by the DataType of their template, so each item type
            // maps to one editor and one content template. ToDictionary throws if two entries
            // share a DataType.
            var cellEditors = ((CellEditor[])FindResource("CellEditors")).ToDictionary(
                e => e.EditTemplate.DataType as System.Type);

            var contentTemplates = ((DataTemplate[])FindResource("CellContentTemplates")).ToDictionary(
                e => e.DataType as System.Type);

            // Old columns are discarded, so their width, position and colors come from the new
            // definition items through the bindings below.
            DataGrid.Columns.Clear();
            // FieldName Items[i] is a binding path into each row object's Items list, so column i
            // shows the i-th value of every stat object. For example, a definition with three
            // items yields the fields Items[0], Items[1] and Items[2].
            for (int i = 0; i < statObjectDefinitionViewModel.Items.Count; i++)
            {
                // The dictionaries are keyed by the exact runtime type. A subclass of a type that
                // has an editor does not match it and ends up in the error messages below.
                var currentItemType = statObjectDefinitionViewModel.Items[i].GetType();

                var column = new Controls.DataGridColumn
                {
                    Title = statObjectDefinitionViewModel.Items[i].DisplayName,
                    FieldName = $"Items[{i}]",
                    CellEditor = cellEditors.ContainsKey(currentItemType) ? cellEditors[currentItemType] : null,
                    CellContentTemplate = contentTemplates.ContainsKey(currentItemType) ? contentTemplates[currentItemType] : null
                };

                // A missing editor or template is reported, but the column is still added with
                // that part left null.
                if (column.CellEditor == null)
                {
                    ToolFramework.Instance.MessageService.PostErrorMessage(
                        $"[StatsEditor] Cell editor is not defined for {currentItemType}");
                }

                if (column.CellContentTemplate == null)
                {
                    ToolFramework.Instance.MessageService.PostErrorMessage(
                        $"[StatsEditor] CellContentTemplate is not defined for {currentItemType}");
                }
                DataGrid.Columns.Add(column);
            }
            
            // Column i is the one created above for Items[i], since the old columns were cleared.
            for (int i = 0; i < statObjectDefinitionViewModel.Items.Count; i++)
            {
                // Only columns of this type were added after the clear, so this test matches each
                // of them and pairs column i with Items[i].
                if (DataGrid.Columns[i] is Controls.DataGridColumn column)
                {
                    // Each binding uses the definition item as its Source. The TwoWay ones write
                    // column changes made in the grid, such as moving, hiding or resizing, back to
                    // the item, and changes to the item move or resize the column.
                    var visiblePositionBinding = new Binding
                    {
                        Path = new PropertyPath("VisibleIndex"),
                        Source = statObjectDefinitionViewModel.Items[i],
                        Mode = BindingMode.TwoWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    };
                    BindingOperations.SetBinding(column, ColumnBase.VisiblePositionProperty, visiblePositionBinding);

                    var visibilityBinding = new Binding
                    {
                        Path = new PropertyPath("IsVisible"),
                        Source = statObjectDefinitionViewModel.Items[i],
                        Mode = BindingMode.TwoWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    };
                    BindingOperations.SetBinding(column, ColumnBase.VisibleProperty, visibilityBinding);

                    // Color drives the column's cell background and FieldColor drives its header
                    // background. Both are TwoWay, like the bindings above.
                    var backgroundColorBinding = new Binding
                    {
                        Path = new PropertyPath("Color"),
                        Source = statObjectDefinitionViewModel.Items[i],
                        Mode = BindingMode.TwoWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    };
                    BindingOperations.SetBinding(column, Controls.DataGridColumn.BackgroundColorProperty, backgroundColorBinding);

                    var headerBackgroundColorBinding = new Binding
                    {
                        Path = new PropertyPath("FieldColor"),
                        Source = statObjectDefinitionViewModel.Items[i],
                        Mode = BindingMode.TwoWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    };
                    BindingOperations.SetBinding(column, Controls.DataGridColumn.HeaderBackgroundColorProperty,
                        headerBackgroundColorBinding);

                    // Description is OneWay. The column shows the item's text but never writes to
                    // it.
                    var descriptionBinding = new Binding
                    {
                        Path = new PropertyPath("Description"),
                        Source = statObjectDefinitionViewModel.Items[i],
                        Mode = BindingMode.OneWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    };
                    BindingOperations.SetBinding(column, ColumnBase.DescriptionProperty, descriptionBinding);

                    // IsMatching is TwoWay, so the column's matching flag and the item's value are
                    // kept in step in both directions.
                    var boolValueBinding = new Binding
                    {
                        Path = new PropertyPath("IsMatching"),
                        Source = statObjectDefinitionViewModel.Items[i],
                        Mode = BindingMode.TwoWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    };
                    BindingOperations.SetBinding(column, Controls.DataGridColumn.IsMatchingProperty, boolValueBinding);

                    var columnWidthBinding = new Binding
                    {
                        Path = new PropertyPath("Width"),
                        Source = statObjectDefinitionViewModel.Items[i],
                        Mode = BindingMode.TwoWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    };
                    BindingOperations.SetBinding(column, ColumnBase.WidthProperty, columnWidthBinding);

                    // SortOrder is OneWay. The column reflects the item's order but does not push
                    // sorting changes back through this binding.
                    var sortOrderBinding = new Binding
                    {
                        Path = new PropertyPath("SortOrder"),
                        Source = statObjectDefinitionViewModel.Items[i],
                        Mode = BindingMode.OneWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    };
                    BindingOperations.SetBinding(column, Controls.DataGridColumn.SortOrderProperty,
                        sortOrderBinding);
                }
            }

            ((DataGridCollectionViewSource)FindResource("CollectionViewSource")).Filter +=
                CollectionViewSourceFilter;
        }

        /// <summary>
        /// Hides stat objects whose IsVisible is false. The cast throws InvalidCastException if an
        /// item is not a StatObjectViewModel.
        /// </summary>
        private void CollectionViewSourceFilter(object sender, FilterEventArgs e)
        {
            e.Accepted = ((StatObjectViewModel)e.Item).IsVisible;
        }
        #endregion

        #region Color picker methods 
        /// <summary>
        ///     Called when row color picker has changed color.
        /// </summary>
        private void ColorPickerOnRowColorChanged(object sender,
            RoutedPropertyChangedEventArgs<Color?> routedPropertyChangedEventArgs)
        {
            var colorPicker = sender as ColorPicker;
            // The color goes through CanExecute first, so the bound command can reject it. When no
            // command is bound, the ?? false skips execution.
            if (ChangeSelectedRowsBackgroundCommand?.CanExecute(colorPicker?.SelectedColor) ?? false)
            {
                ChangeSelectedRowsBackgroundCommand.Execute(colorPicker?.SelectedColor);
            }
        }

        /// <summary>
        ///     Called when cell color picker has changed color.
        /// </summary>
        private void ColorPickerOnCellColorChanged(object sender,
            RoutedPropertyChangedEventArgs<Color?> routedPropertyChangedEventArgs)
        {
            var colorPicker = sender as ColorPicker;
            // Same pattern as the row picker, but aimed at the command for the selected cell.
            if (ChangeSelectedCellBackgroundCommand?.CanExecute(colorPicker?.SelectedColor) ?? false)
            {
                ChangeSelectedCellBackgroundCommand.Execute(colorPicker?.SelectedColor);
            }
        }
        #endregion

        /// <summary>
        /// Ends a pending cell edit so that callers can act on the row objects afterwards. It does
        /// nothing when no edit is in progress.
        /// </summary>
        public void CompleteEdit()
        {
            if (DataGrid.IsBeingEdited)
            {
                DataGrid.EndEdit();
            }
        }

        private void SyncCurrentCellDataContext()
        {
            // A cell is read only when the current item has a row container and a column is
            // current, meaning the index is 0 or more. Otherwise the context is cleared to null.
            if (DataGrid.GetContainerFromItem(DataGrid.CurrentItem) is DataRow row &&
                DataGrid.CurrentColumnIndex >= 0)
            {
                var cell = row?.Cells[DataGrid.CurrentColumnIndex];
                CurrentCellDataContext = cell?.Content;
            }
            else
            {
                CurrentCellDataContext = null;
            }
        }

        /// <summary>
        /// The current cell depends on both the current column and the current row, so each change
        /// triggers a resync.
        /// </summary>
        private void CurrentCellIndexChanged(object sender, System.EventArgs args)
        {
            this.SyncCurrentCellDataContext();
        }

        private void CurrentRowChanged(object sender, DataGridCurrentChangedEventArgs args)
        {
            this.SyncCurrentCellDataContext();
        }

        #region Methods for keeping scroll position
        /// <summary>
        /// Does a depth-first search of the visual tree and returns the first ScrollViewer found.
        /// The root is not tested, a child is checked before its descendants, and the search stops
        /// at the first match.
        /// </summary>
        public static ScrollViewer GetScrollViewer(UIElement element)
        {
            if (element == null)
            {
                return null;
            }

            ScrollViewer result = null;

            for (int childIndex = 0;
                 childIndex < VisualTreeHelper.GetChildrenCount(element) && result == null;
                 childIndex++)
            {
                if (VisualTreeHelper.GetChild(element, childIndex) is ScrollViewer viewer)
                {
                    result = viewer;
                }
                else
                {
                    // Children that are not UIElements become null here, so their subtrees are
                    // skipped and that branch returns null.
                    result = GetScrollViewer(VisualTreeHelper.GetChild(element, childIndex) as UIElement);
                }
            }

            return result;
        }

        /// <summary>
        /// Restores the offsets kept in the view model. Nothing happens when the data context is
        /// not a StatsViewModel or no ScrollViewer exists yet.
        /// </summary>
        private void SetScrollbarsPosition()
        {
            if (DataContext is StatsViewModel viewModel && GetScrollViewer(DataGrid) is ScrollViewer scrollViewer)
            {
                scrollViewer.ScrollToHorizontalOffset(viewModel.HorizontalScrollViewOffset);
                scrollViewer.ScrollToVerticalOffset(viewModel.VerticalScrollViewOffset);
            }
        }

        private void SaveScrollbarsPosition(object sender, RoutedEventArgs routedEventArgs)
        {
            if (DataContext is StatsViewModel viewModel && GetScrollViewer(DataGrid) is ScrollViewer scrollViewer)
            {
                // Offsets are narrowed from double to float to fit the view model's properties.
                viewModel.HorizontalScrollViewOffset = (float)scrollViewer.HorizontalOffset;
                viewModel.VerticalScrollViewOffset  = (float)scrollViewer.VerticalOffset;
            }
        }
        #endregion

        #region RowHandles
        /// <summary>
        /// Row drag-n-drop variables.
        /// </summary>
        private int m_DraggableItemIndex;
        /// <summary>
        /// Index in the grid's Items of the row last dragged over. It starts equal to the dragged
        /// index, so a drop without movement is ignored.
        /// </summary>
        private int m_DropTargetIndex;
        /// <summary>
        /// Set when a press lands on a row and cleared after every drop. OnRowDragOver and
        /// OnRowDrop act only while it is true.
        /// </summary>
        private bool m_IsDragging = false;

        private void OnRowDragStart(object sender, System.Windows.Input.MouseButtonEventArgs eventArgs)
        {
            // Clears any drag that never received a drop before a new press is evaluated.
            if (m_IsDragging)
            {
                m_IsDragging = false;
            }
            // The press may land on an inner element of a row, so the search starts at
            // OriginalSource and looks for the enclosing row. A press outside any row leaves
            // dragging off.
            var draggableRow = (eventArgs.OriginalSource as DependencyObject).GetParentOfType<Controls.DataGridRow>();
            if (sender is Xceed.Wpf.DataGrid.DataGridControl dataGrid && draggableRow != null)
            {
                // IndexOf gives the row's position in the grid's Items collection, which is the
                // index later sent to DropItemCommand.
                m_DraggableItemIndex = dataGrid.Items.IndexOf(draggableRow.DataContext);
                m_DropTargetIndex = m_DraggableItemIndex;
                m_IsDragging = true;
            }
        }

        private void OnRowDragOver(object sender, System.Windows.DragEventArgs eventArgs)
        {
            if (m_IsDragging)
            {
                // Hovering over something that is not a row keeps the last row index, so a drop
                // there still targets the most recent row.
                var dropTargetRow = (eventArgs.OriginalSource as DependencyObject).GetParentOfType<Controls.DataGridRow>();
                if (sender is Xceed.Wpf.DataGrid.DataGridControl dataGrid && dropTargetRow != null)
                {
                    m_DropTargetIndex = dataGrid.Items.IndexOf(dropTargetRow.DataContext);
                }
            }
        }

        private void OnRowDrop(object sender, System.Windows.DragEventArgs eventArgs)
        {
            // A drop is forwarded only while dragging, when the row would actually move, and when
            // the grid is not sorted. For example, dragging row 4 onto row 1 sends {4, 1}, and
            // Refresh then re-applies the VisibleIndex sort so any new order the command wrote is
            // shown.
            if (m_IsDragging && m_DraggableItemIndex != m_DropTargetIndex && !IsSorted)
            {
                var indexes = new int[2]{ m_DraggableItemIndex, m_DropTargetIndex };
                DropItemCommand?.Execute(indexes);
                CollectionView.Refresh();
            }
            // Cleared on every drop, including ignored ones, so the next drag starts fresh.
            m_IsDragging = false;
        }
        #endregion
    }
}
