// Stand-in for the Xceed DataGridControl: an items control of data rows under fixed header rows, with selection, current cell and cell editing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Xceed.Wpf.DataGrid.Views;
using ViewBase = Xceed.Wpf.DataGrid.Views.ViewBase;

namespace Xceed.Wpf.DataGrid
{
    public class SelectionInfo
    {
        internal SelectionInfo(IList<object> addedItems, IList<object> removedItems)
        {
            AddedItems = addedItems;
            RemovedItems = removedItems;
        }

        public IList<object> AddedItems { get; private set; }

        public IList<object> RemovedItems { get; private set; }
    }

    public class DataGridSelectionChangedEventArgs : EventArgs
    {
        internal DataGridSelectionChangedEventArgs(SelectionInfo info)
        {
            // This stub always puts exactly one SelectionInfo in SelectionInfos. Xceed's grid
            // fills it with one entry per data grid context whose selection changed, so a
            // master/detail grid can report several.
            SelectionInfos = new ReadOnlyCollection<SelectionInfo>(new[] { info });
        }

        public ReadOnlyCollection<SelectionInfo> SelectionInfos { get; private set; }
    }

    public delegate void DataGridSelectionChangedEventHandler(object sender, DataGridSelectionChangedEventArgs e);

    public class DataGridCurrentChangedEventArgs : EventArgs
    {
        internal DataGridCurrentChangedEventArgs(object oldCurrent, object newCurrent)
        {
            OldCurrent = oldCurrent;
            NewCurrent = newCurrent;
        }

        public object OldCurrent { get; private set; }

        public object NewCurrent { get; private set; }
    }

    /// <summary>
    /// Shows one row per item (a DataRow unless GetContainerForItemOverride says otherwise) under
    /// the View's fixed header rows, in a scroll viewer. A click makes the row's item current and
    /// selects it (Ctrl toggles, Shift extends); Up and Down move both. AutoCreateColumns makes a
    /// column per property of the first item when no column is given.
    /// </summary>
    public class DataGridControl : ItemsControl, INotifyPropertyChanged
    {
        public static readonly DependencyProperty ReadOnlyProperty = DependencyProperty.Register(
            "ReadOnly", typeof(bool), typeof(DataGridControl), new PropertyMetadata(false));

        public static readonly DependencyProperty AutoCreateColumnsProperty = DependencyProperty.Register(
            "AutoCreateColumns", typeof(bool), typeof(DataGridControl), new PropertyMetadata(true));

        public static readonly DependencyProperty ViewProperty = DependencyProperty.Register(
            "View", typeof(ViewBase), typeof(DataGridControl), new PropertyMetadata(null, (d, e) => ((DataGridControl)d).RebuildHeaders()));

        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            "SelectedItem", typeof(object), typeof(DataGridControl),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedItemChanged));

        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register(
            "SelectedIndex", typeof(int), typeof(DataGridControl),
            new FrameworkPropertyMetadata(-1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedIndexChanged));

        public static readonly DependencyProperty CurrentItemProperty = DependencyProperty.Register(
            "CurrentItem", typeof(object), typeof(DataGridControl),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnCurrentItemChanged));

        private readonly ObservableCollection<object> m_SelectedItems = new ObservableCollection<object>();
        private readonly StackPanel m_HeadersHost = new StackPanel();
        private readonly DataGridContext m_Context;
        private List<object> m_SelectionShadow = new List<object>();
        private bool m_SyncingSelection;
        private ColumnBase m_CurrentColumn;
        private DataCell m_EditedCell;
        private object m_SelectionAnchor;

        public DataGridControl()
        {
            m_Context = new DataGridContext(this);
            Columns = new ColumnCollection(this);
            Columns.CollectionChanged += (s, e) => OnColumnsChanged();
            m_SelectedItems.CollectionChanged += (s, e) => { if (!m_SyncingSelection) OnSelectedItemsChanged(); };
            View = new TableflowView();

            Template = CreateTemplate();
            ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(TableflowViewItemsHost)));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.SelectAll, (s, e) => SelectAll(), (s, e) => e.CanExecute = true));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event DataGridSelectionChangedEventHandler SelectionChanged;

        public event EventHandler<DataGridCurrentChangedEventArgs> CurrentChanged;

        public event EventHandler ItemsSourceChangeCompleted;

        public ColumnCollection Columns { get; }

        public bool ReadOnly
        {
            get { return (bool)GetValue(ReadOnlyProperty); }
            set { SetValue(ReadOnlyProperty, value); }
        }

        public bool AutoCreateColumns
        {
            get { return (bool)GetValue(AutoCreateColumnsProperty); }
            set { SetValue(AutoCreateColumnsProperty, value); }
        }

        public ViewBase View
        {
            get { return (ViewBase)GetValue(ViewProperty); }
            set { SetValue(ViewProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        public IList SelectedItems
        {
            get { return m_SelectedItems; }
        }

        public object CurrentItem
        {
            get { return GetValue(CurrentItemProperty); }
            set { SetValue(CurrentItemProperty, value); }
        }

        public ColumnBase CurrentColumn
        {
            get { return m_CurrentColumn; }
            set
            {
                if (m_CurrentColumn == value)
                    return;
                m_CurrentColumn = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CurrentColumn"));
            }
        }

        public bool IsBeingEdited
        {
            get { return m_EditedCell != null; }
        }

        /// <summary>The host of the fixed header rows, shown above the data rows.</summary>
        public Panel FixedHeadersHost
        {
            get { return m_HeadersHost; }
        }

        private static ControlTemplate CreateTemplate()
        {
            var dock = new FrameworkElementFactory(typeof(DockPanel));
            var headers = new FrameworkElementFactory(typeof(ContentPresenter));
            headers.SetValue(DockPanel.DockProperty, Dock.Top);
            headers.SetBinding(ContentPresenter.ContentProperty, new Binding("FixedHeadersHost") { RelativeSource = RelativeSource.TemplatedParent });
            var scroll = new FrameworkElementFactory(typeof(ScrollViewer));
            scroll.SetValue(ScrollViewer.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Auto);
            scroll.SetValue(ScrollViewer.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Auto);
            scroll.AppendChild(new FrameworkElementFactory(typeof(ItemsPresenter)));
            dock.AppendChild(headers);
            dock.AppendChild(scroll);
            return new ControlTemplate(typeof(DataGridControl)) { VisualTree = dock };
        }

        public void BringItemIntoView(object item)
        {
            (GetContainerFromItem(item) as FrameworkElement)?.BringIntoView();
        }

        public DependencyObject GetContainerFromItem(object item)
        {
            return item == null ? null : ItemContainerGenerator.ContainerFromItem(item);
        }

        public object GetItemFromContainer(DependencyObject container)
        {
            var item = ItemContainerGenerator.ItemFromContainer(container);
            return item == DependencyProperty.UnsetValue ? null : item;
        }

        /// <summary>Ends the edit of the cell being edited, if any.</summary>
        public void EndEdit()
        {
            m_EditedCell?.EndEdit();
        }

        public void SelectAll()
        {
            ReplaceSelection(Items.Cast<object>().ToList());
        }

        internal IEnumerable<Row> RealizedRows()
        {
            return Items.Cast<object>().Select(i => ItemContainerGenerator.ContainerFromItem(i)).OfType<Row>().ToList();
        }

        internal void OnCellEditChanged(DataCell cell)
        {
            if (cell.IsBeingEdited)
            {
                if (m_EditedCell != null && m_EditedCell != cell)
                    m_EditedCell.EndEdit();
                m_EditedCell = cell;
            }
            else if (m_EditedCell == cell)
            {
                m_EditedCell = null;
            }
        }

        internal void OnColumnsLayoutChanged()
        {
            foreach (var row in RealizedRows().Concat(m_HeadersHost.Children.OfType<Row>()))
                row.ArrangeCells();
        }

        private void OnColumnsChanged()
        {
            foreach (var row in RealizedRows())
                row.PrepareContainer(m_Context, GetItemFromContainer(row));
            RebuildHeaders();
        }

        private void RebuildHeaders()
        {
            m_HeadersHost.Children.Clear();
            var templates = View?.FixedHeaders;
            if (templates == null || templates.Count == 0)
            {
                AddHeader(new ColumnManagerRow());
                return;
            }
            foreach (var template in templates)
                AddHeader(template.LoadContent() as UIElement);
        }

        private void AddHeader(UIElement header)
        {
            if (header == null)
                return;
            (header as Row)?.PrepareContainer(m_Context, null);
            m_HeadersHost.Children.Add(header);
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is Row;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new DataRow();
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            // The row's content is its cell panel, so the item is not set as content.
            var row = element as Row;
            if (row == null)
            {
                base.PrepareContainerForItemOverride(element, item);
                return;
            }
            row.PrepareContainer(m_Context, item);
            row.IsSelected = m_SelectedItems.Contains(item);
        }

        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            var row = element as Row;
            if (row != null)
            {
                if (m_EditedCell != null && m_EditedCell.ParentRow == row)
                    m_EditedCell = null;
                row.ClearContainer();
            }
            else
            {
                base.ClearContainerForItemOverride(element, item);
            }
        }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            ReplaceSelection(new List<object>());
            if (AutoCreateColumns && Columns.Count == 0 && newValue != null)
            {
                var first = newValue.Cast<object>().FirstOrDefault();
                if (first != null)
                    foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(first))
                        if (property.IsBrowsable)
                            Columns.Add(new Column { FieldName = property.Name, Title = property.DisplayName });
            }
            ItemsSourceChangeCompleted?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            var gone = m_SelectedItems.Where(i => !Items.Contains(i)).ToList();
            if (gone.Count > 0)
                ReplaceSelection(m_SelectedItems.Except(gone).ToList());
            else
                SyncSelectedIndex();
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            var source = e.OriginalSource as DependencyObject;
            var cell = FindAncestor<Cell>(source);
            var row = FindAncestor<Row>(source);
            if (row == null || row is ColumnManagerRow)
                return;
            var item = GetItemFromContainer(row);
            if (item == null)
                return;

            if (m_EditedCell != null && m_EditedCell != cell)
                m_EditedCell.EndEdit();
            CurrentItem = item;
            if (cell != null)
                CurrentColumn = cell.ParentColumn;

            var modifiers = Keyboard.Modifiers;
            if ((modifiers & ModifierKeys.Control) != 0)
            {
                if (m_SelectedItems.Contains(item))
                    m_SelectedItems.Remove(item);
                else
                    m_SelectedItems.Add(item);
                m_SelectionAnchor = item;
            }
            else if ((modifiers & ModifierKeys.Shift) != 0 && m_SelectionAnchor != null && Items.Contains(m_SelectionAnchor))
            {
                int from = Items.IndexOf(m_SelectionAnchor), to = Items.IndexOf(item);
                ReplaceSelection(Items.Cast<object>().Skip(Math.Min(from, to)).Take(Math.Abs(to - from) + 1).ToList());
            }
            else if (!(m_SelectedItems.Count == 1 && m_SelectedItems[0] == item))
            {
                ReplaceSelection(new List<object> { item });
                m_SelectionAnchor = item;
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // This stub moves the current item only for Up and Down, one row at a time. Xceed's
            // grid also navigates with other keys, such as Left, Right, Page Up, Page Down, Home
            // and End.
            if (e.Handled || (e.Key != Key.Up && e.Key != Key.Down) || Items.Count == 0)
                return;
            int index = CurrentItem != null ? Items.IndexOf(CurrentItem) : -1;
            index = Math.Max(0, Math.Min(Items.Count - 1, index + (e.Key == Key.Down ? 1 : -1)));
            var item = Items[index];
            EndEdit();
            CurrentItem = item;
            ReplaceSelection(new List<object> { item });
            m_SelectionAnchor = item;
            BringItemIntoView(item);
            e.Handled = true;
        }

        private static T FindAncestor<T>(DependencyObject element) where T : DependencyObject
        {
            while (element != null && !(element is T))
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            return (T)element;
        }

        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (DataGridControl)d;
            if (grid.m_SyncingSelection)
                return;
            grid.ReplaceSelection(e.NewValue != null ? new List<object> { e.NewValue } : new List<object>());
        }

        private static void OnSelectedIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (DataGridControl)d;
            if (grid.m_SyncingSelection)
                return;
            int index = (int)e.NewValue;
            grid.ReplaceSelection(index >= 0 && index < grid.Items.Count ? new List<object> { grid.Items[index] } : new List<object>());
        }

        private static void OnCurrentItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (DataGridControl)d;
            grid.PropertyChanged?.Invoke(grid, new PropertyChangedEventArgs("CurrentItem"));
            grid.CurrentChanged?.Invoke(grid, new DataGridCurrentChangedEventArgs(e.OldValue, e.NewValue));
        }

        private void ReplaceSelection(IList<object> items)
        {
            m_SyncingSelection = true;
            m_SelectedItems.Clear();
            foreach (var item in items)
                m_SelectedItems.Add(item);
            m_SyncingSelection = false;
            OnSelectedItemsChanged();
        }

        /// <summary>Brings SelectedItem, SelectedIndex and the rows in line with SelectedItems and reports what changed.</summary>
        private void OnSelectedItemsChanged()
        {
            var current = m_SelectedItems.ToList();
            var added = current.Except(m_SelectionShadow).ToList();
            var removed = m_SelectionShadow.Except(current).ToList();
            m_SelectionShadow = current;

            m_SyncingSelection = true;
            SelectedItem = current.FirstOrDefault();
            m_SyncingSelection = false;
            SyncSelectedIndex();

            foreach (var item in added.Concat(removed))
            {
                var row = GetContainerFromItem(item) as Row;
                if (row != null)
                    row.IsSelected = m_SelectedItems.Contains(item);
            }

            if (added.Count > 0 || removed.Count > 0)
                SelectionChanged?.Invoke(this, new DataGridSelectionChangedEventArgs(new SelectionInfo(added, removed)));
        }

        private void SyncSelectedIndex()
        {
            m_SyncingSelection = true;
            SelectedIndex = SelectedItem != null ? Items.IndexOf(SelectedItem) : -1;
            m_SyncingSelection = false;
        }
    }
}
