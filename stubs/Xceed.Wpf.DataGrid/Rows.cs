// Stand-in for the Xceed DataGrid rows (Row, DataRow, ColumnManagerRow) and their cells (Cell, DataCell, ColumnManagerCell).
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Xceed.Wpf.DataGrid
{
    /// <summary>The grid and its columns, as a row or cell is prepared for them.</summary>
    public class DataGridContext
    {
        internal DataGridContext(DataGridControl dataGridControl)
        {
            DataGridControl = dataGridControl;
        }

        public DataGridControl DataGridControl { get; private set; }

        public ColumnCollection Columns
        {
            get { return DataGridControl.Columns; }
        }
    }

    /// <summary>A row's cells, by the index of their column in the grid's Columns.</summary>
    public class CellCollection : IEnumerable<Cell>
    {
        private readonly List<Cell> m_Cells = new List<Cell>();

        public Cell this[int index]
        {
            get { return index >= 0 && index < m_Cells.Count ? m_Cells[index] : null; }
        }

        public int Count
        {
            get { return m_Cells.Count; }
        }

        internal void Reset(IEnumerable<Cell> cells)
        {
            m_Cells.Clear();
            m_Cells.AddRange(cells);
        }

        public IEnumerator<Cell> GetEnumerator()
        {
            return m_Cells.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>A row of cells, one per column, laid out side by side in the columns' visible order.</summary>
    public abstract class Row : ContentControl
    {
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
            "IsSelected", typeof(bool), typeof(Row), new PropertyMetadata(false, OnIsSelectedChanged));

        private readonly StackPanel m_Panel = new StackPanel { Orientation = Orientation.Horizontal };

        protected Row()
        {
            Content = m_Panel;
        }

        public CellCollection Cells { get; } = new CellCollection();

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        protected internal abstract Cell CreateCell(ColumnBase column);

        /// <summary>Builds one cell per column of the context for the given item.</summary>
        protected internal virtual void PrepareContainer(DataGridContext dataGridContext, object item)
        {
            // The item argument is not used: each data cell binds to the row's DataContext as it
            // stands when this runs, so the caller must set that first; the Xceed row prepares
            // itself from the item it is given.
            m_Panel.Children.Clear();
            var cells = new List<Cell>();
            foreach (var column in dataGridContext.Columns)
            {
                var cell = CreateCell(column);
                cell.Initialize(dataGridContext, this, column);
                cells.Add(cell);
            }
            Cells.Reset(cells);
            ArrangeCells();
        }

        protected internal virtual void ClearContainer()
        {
            m_Panel.Children.Clear();
            Cells.Reset(Enumerable.Empty<Cell>());
        }

        /// <summary>Shows the cells of visible columns in VisiblePosition order.</summary>
        internal void ArrangeCells()
        {
            m_Panel.Children.Clear();
            foreach (var cell in Cells.Where(c => c.ParentColumn.Visible)
                .OrderBy(c => c.ParentColumn.VisiblePosition).ThenBy(c => c.ParentColumn.Index))
                m_Panel.Children.Add(cell);
        }

        private static void OnIsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var row = (Row)d;
            if ((bool)e.NewValue)
                row.SetResourceReference(BackgroundProperty, SystemColors.HighlightBrushKey);
            else
                row.ClearValue(BackgroundProperty);
        }
    }

    public class DataRow : Row
    {
        protected internal override Cell CreateCell(ColumnBase column)
        {
            return new DataCell();
        }
    }

    /// <summary>The header row: one cell per column showing its title.</summary>
    public class ColumnManagerRow : Row
    {
        protected internal override Cell CreateCell(ColumnBase column)
        {
            return new ColumnManagerCell();
        }
    }

    /// <summary>One cell of a row, sized by its column's width.</summary>
    public abstract class Cell : ContentControl
    {
        public ColumnBase ParentColumn { get; private set; }

        public Row ParentRow { get; private set; }

        internal void Initialize(DataGridContext dataGridContext, Row parentRow, ColumnBase parentColumn)
        {
            InitializeCore(dataGridContext, parentRow, parentColumn);
        }

        protected internal virtual void InitializeCore(DataGridContext dataGridContext, Row parentRow, ColumnBase parentColumn)
        {
            ParentRow = parentRow;
            ParentColumn = parentColumn;
            BindingOperations.SetBinding(this, WidthProperty, new Binding("Width")
            {
                Source = parentColumn,
                Converter = ColumnWidthToPixels.Instance
            });
        }

        private sealed class ColumnWidthToPixels : IValueConverter
        {
            public static readonly ColumnWidthToPixels Instance = new ColumnWidthToPixels();

            public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                var width = (ColumnWidth)value;
                // A star width becomes NaN here, so the cell sizes to its content; the Xceed grid
                // instead splits the space that pixel columns leave among its star columns, in
                // proportion to their values.
                return width.UnitType == ColumnWidthUnitType.Pixel ? width.Value : double.NaN;
            }

            public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                return new ColumnWidth((double)value);
            }
        }
    }

    /// <summary>
    /// A data cell: shows the row item's FieldName value through the column's CellContentTemplate.
    /// A double click or F2 edits it with the column's CellEditor, unless the grid is ReadOnly.
    /// </summary>
    public class DataCell : Cell
    {
        public bool IsBeingEdited { get; private set; }

        protected internal override void InitializeCore(DataGridContext dataGridContext, Row parentRow, ColumnBase parentColumn)
        {
            base.InitializeCore(dataGridContext, parentRow, parentColumn);
            if (!string.IsNullOrEmpty(parentColumn.FieldName))
                BindingOperations.SetBinding(this, ContentProperty, new Binding(parentColumn.FieldName) { Source = parentRow.DataContext });
            ContentTemplate = parentColumn.CellContentTemplate;
        }

        internal bool BeginEdit()
        {
            var grid = ParentColumn?.DataGridControl;
            var template = ParentColumn?.CellEditor?.EditTemplate;
            if (IsBeingEdited || grid == null || grid.ReadOnly || template == null)
                return false;
            ContentTemplate = template;
            IsBeingEdited = true;
            grid.OnCellEditChanged(this);
            return true;
        }

        internal void EndEdit()
        {
            if (!IsBeingEdited)
                return;
            IsBeingEdited = false;
            ContentTemplate = ParentColumn.CellContentTemplate;
            ParentColumn.DataGridControl?.OnCellEditChanged(this);
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (BeginEdit())
                e.Handled = true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.F2 && BeginEdit())
                e.Handled = true;
        }
    }

    /// <summary>A header cell showing its column's title.</summary>
    public class ColumnManagerCell : Cell
    {
        protected internal override void InitializeCore(DataGridContext dataGridContext, Row parentRow, ColumnBase parentColumn)
        {
            base.InitializeCore(dataGridContext, parentRow, parentColumn);
            BindingOperations.SetBinding(this, ContentProperty, new Binding("Title") { Source = parentColumn });
            BindingOperations.SetBinding(this, ToolTipProperty, new Binding("Description") { Source = parentColumn });
        }
    }
}
