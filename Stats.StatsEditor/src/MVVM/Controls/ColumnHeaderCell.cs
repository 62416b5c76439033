/*
 * Header cell for the custom grid. A left click selects exactly its own column, a double-click
 * fits the column width, and a mouse-up invokes the grid's visible-positions command. The cell
 * also keeps a spreadsheet-style letter label in StringIndex. Selection lives both in each
 * column's IsSelected flag and in the grid's SelectedColumnIndex, so the click handler updates
 * both together. The label is recomputed from the column's visible position whenever the cell's
 * content changes.
 */
using System;
using System.Windows;
using System.Windows.Input;
using BelraLor;
using Xceed.Wpf.DataGrid;

namespace Stats.StatsEditor.MVVM.Controls
{
    public class ColumnHeaderCell : ColumnManagerCell
    {
        public static readonly DependencyProperty StringIndexProperty =
           DependencyProperty.Register("StringIndex", typeof(string), typeof(ColumnHeaderCell),
               new PropertyMetadata(null));

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Assumes the parent column is this project's DataGridColumn and the grid is the
            // custom DataGridControl; any other types make these casts throw.
            DataGridColumn dataGridColumn = (DataGridColumn)this.ParentColumn;

            dataGridColumn.IsSelected = true;
            ((StatsControls.DataGridControl)this.ParentColumn.DataGridControl).SelectedColumnIndex = dataGridColumn.Index;

            // Clearing every other column means that after a header click only this column is
            // flagged as selected.
            foreach (var col in this.ParentColumn.DataGridControl.Columns)
            {
                if (col != this.ParentColumn)
                {
                    ((DataGridColumn)col).IsSelected = false;
                }
            }

            base.OnMouseLeftButtonDown(e);
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            var column = this.ParentColumn;
            if (column != null)
            {
                var fittingWidth = column.GetFittedWidth();

                // A value of -1.0 is treated as no fitted width available, so the current width is
                // left unchanged.
                if (fittingWidth != -1.0)
                {
                    column.Width = fittingWidth;
                }
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            var grid = this.GetParentOfType<StatsControls.DataGridControl>();
            // Passes the column title as the command parameter, and does nothing when the grid is
            // not found, the command is missing, or CanExecute refuses.
            if (grid?.ColumnsVisiblePositionsChangedCommand?.CanExecute(this.ParentColumn.Title) == true)
            {
                grid.ColumnsVisiblePositionsChangedCommand.Execute(this.ParentColumn.Title);
            }
        }

        public string StringIndex
        {
            get { return (string) GetValue(StringIndexProperty); }
            set { SetValue(StringIndexProperty, value); }
        }

        /// <summary>
        /// Converts a zero-based column number to spreadsheet letters in bijective base 26, where
        /// 65 is 'A': 0 gives A, 25 gives Z and 26 gives AA. Trace for 27: dividend 28, modulo 1
        /// prepends B, then dividend becomes (28-1)/26 = 1; next modulo 0 prepends A and dividend
        /// becomes 0, so the result is AB.
        /// </summary>
        private string GetExcelColumnName(int columnNumber)
        {
            int dividend = columnNumber + 1;
            string columnName = String.Empty;
            while (dividend > 0)
            {
                int modulo = (dividend - 1) % 26;
                columnName =
                    Convert.ToChar(65 + modulo)
                        .ToString() + columnName;
                dividend = ((dividend - modulo) / 26);
            }

            return columnName;
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            if (this.ParentColumn != null)
            {
                // Uses the visible position rather than the column index, so the label follows a
                // column after it is reordered; the label is refreshed only here, when the content
                // changes.
                this.StringIndex = this.GetExcelColumnName(this.ParentColumn.VisiblePosition);
            }

            base.OnContentChanged(oldContent, newContent);
        }
    }
}
