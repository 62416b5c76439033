using System.Windows.Forms;

namespace EoCPlugin
{
    /// <summary>
    /// Column helpers shared by the alignment editor's lists.
    /// </summary>
    public static class ListViewExtensions
    {
        private const string AscendingMark = " \u25B2";
        private const string DescendingMark = " \u25BC";

        /// <summary>
        /// Fits every column to the wider of its header and its content.
        /// </summary>
        public static void AutoResizeColumns(this ListView listView)
        {
            listView.AutoResizeColumns(listView.Items.Count > 0 ? ColumnHeaderAutoResizeStyle.ColumnContent : ColumnHeaderAutoResizeStyle.HeaderSize);
            foreach (ColumnHeader column in listView.Columns)
            {
                int contentWidth = column.Width;
                column.AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
                if (contentWidth > column.Width)
                    column.Width = contentWidth;
            }
        }

        /// <summary>
        /// Marks the sorted column's header with the sort direction and clears the other headers.
        /// </summary>
        public static void SetSortIcon(this ListView listView, int columnIndex, SortOrder order)
        {
            for (int i = 0; i < listView.Columns.Count; ++i)
            {
                ColumnHeader column = listView.Columns[i];
                string text = column.Text;
                if (text.EndsWith(AscendingMark) || text.EndsWith(DescendingMark))
                    text = text.Substring(0, text.Length - AscendingMark.Length);
                if (i == columnIndex && order == SortOrder.Ascending)
                    text += AscendingMark;
                else if (i == columnIndex && order == SortOrder.Descending)
                    text += DescendingMark;
                column.Text = text;
            }
        }
    }
}
