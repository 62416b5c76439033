/*
 * Data row whose cells are created as this project's DataGridCell.
 */
using Xceed.Wpf.DataGrid;

namespace Stats.StatsEditor.MVVM.Controls
{
    public class DataGridRow : DataRow
    {
        protected override Cell CreateCell(ColumnBase column)
        {
            return new DataGridCell();
        }
    }
}
