/*
 * Header row for the custom grid. It creates ColumnHeaderCell cells, keeps a list of the non-fixed
 * columns for a column chooser, and tells its ColumnHeaderContextMenu which header was
 * right-clicked. The chooser list is rebuilt each time the container is prepared, and
 * ChangeColumnVisibilityCommand shows or hides every column in that list at once.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BelraLor;
using BelraLor.Commands;
using Xceed.Wpf.DataGrid;
using Xceed.Wpf.DataGrid.Views;

namespace Stats.StatsEditor.MVVM.Controls
{
    public class ColumnHeaderRow : ColumnManagerRow
    {
        public static readonly DependencyProperty ColumnsForChooserProperty =
            DependencyProperty.Register("ColumnsForChooser", typeof(ObservableCollection<ColumnBase>), typeof(ColumnHeaderRow),
                new PropertyMetadata(null));

        /// <summary>
        /// Each read builds a new command object; the parameter's text must parse as a boolean such
        /// as "True" or "False".
        /// </summary>
        public ICommand ChangeColumnVisibilityCommand
        {
            get 
            {
                return new DelegateCommand(ChangeColumnVisibility);
            }
        }

        public ObservableCollection<ColumnBase> ColumnsForChooser
        {
            get
            {
                return (ObservableCollection<ColumnBase>)GetValue(ColumnsForChooserProperty);
            }
            set
            {
                SetValue(ColumnsForChooserProperty, value);
            }
        }

        protected void ChangeColumnVisibility(object obj)
        {
            bool visibility;

            // Text that does not parse as a boolean leaves every column unchanged; TryParse
            // ignores case, so "true" also works.
            if (Boolean.TryParse(obj.ToString(), out visibility))
            {
                foreach (var column in this.ColumnsForChooser)
                {
                    column.Visible = visibility;
                }
            }
        }


        protected override Cell CreateCell(ColumnBase column)
        {
            return new ColumnHeaderCell();
        }

        protected override void PrepareContainer(DataGridContext dataGridContext, object item)
        {
            // Keeps only columns whose index is at or beyond the fixed column count. If the view
            // is not a TableView, the comparison with null is false, so the list ends up empty.
            this.ColumnsForChooser = new ObservableCollection<ColumnBase>(dataGridContext.Columns.Where(column => column.Index >= (dataGridContext.DataGridControl.View as TableView)?.FixedColumnCount));
            base.PrepareContainer(dataGridContext, item);
        }

        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            ColumnHeaderContextMenu cm = this.ContextMenu as ColumnHeaderContextMenu;
            if (cm != null)
            {
                // Finds the header cell that contains the clicked element, so menu commands target
                // the column that was right-clicked.
                cm.CurrentHeaderCell = (e.OriginalSource as DependencyObject).GetParentOfType<ColumnHeaderCell>();
            }
            base.OnContextMenuOpening(e);
        }
    }
}
