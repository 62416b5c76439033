/*
 * Data cell for the custom grid. It exposes a read-only IsFixedCell flag, which is set when the
 * cell is initialized against its column, and it clears the header-driven column selection
 * whenever a data cell is clicked.
 */
using System.Windows;
using System.Windows.Input;
using Xceed.Wpf.DataGrid;
using Xceed.Wpf.DataGrid.Views;

namespace Stats.StatsEditor.MVVM.Controls
{
    public class DataGridCell : DataCell
    {
        /// <summary>
        /// Only code holding this key, meaning this class or a subclass through the protected
        /// setter, can write the value; outside code sees it only through IsFixedCellProperty.
        /// </summary>
        private static readonly DependencyPropertyKey IsFixedCellPropertyKey =
            DependencyProperty.RegisterReadOnly("IsFixedCell", typeof(bool), typeof(DataGridCell),
                new PropertyMetadata(false));

        public static DependencyProperty IsFixedCellProperty
        {
            get { return IsFixedCellPropertyKey.DependencyProperty; }
        }

        public bool IsFixedCell
        {
            get
            {
                return (bool)GetValue(IsFixedCellProperty);
            }
            protected set
            {
                SetValue(IsFixedCellPropertyKey, value);
            }
        }

        protected override void InitializeCore(DataGridContext dataGridContext, Row parentRow, ColumnBase parentColumn)
        {
            base.InitializeCore(dataGridContext, parentRow, parentColumn);
            // True when the column index is below the view's fixed column count; with a view that
            // is not a TableView, the lifted comparison with null gives false.
            this.IsFixedCell = parentColumn.Index < (dataGridContext.DataGridControl.View as TableView)?.FixedColumnCount;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Resets every column's IsSelected flag and sets SelectedColumnIndex to -1, so a data
            // click undoes the single-column selection made by ColumnHeaderCell.
            foreach (var col in this.ParentColumn.DataGridControl.Columns)
            {
                    ((DataGridColumn)col).IsSelected = false;
            }
            ((StatsControls.DataGridControl)this.ParentColumn.DataGridControl).SelectedColumnIndex = -1;
            base.OnMouseLeftButtonDown(e);
        }

    }
}
