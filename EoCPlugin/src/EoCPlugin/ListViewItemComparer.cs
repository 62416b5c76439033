/*
 * Orders ListView items by the text of one chosen subitem column, ascending or descending;
 * SetSorting sets column and order, and Compare reads both on every call.
 */
using System.Collections;

namespace EoCPlugin {
    /// <summary>
    /// Provides support for sorting list view columns.
    /// </summary>
    internal class ListViewItemComparer : IComparer {
        public ListViewItemComparer() {
            m_Column = -1;
            m_Order = System.Windows.Forms.SortOrder.Ascending;
        }

        public void SetSorting(int column, System.Windows.Forms.SortOrder order) {
            m_Column = column;
            m_Order = order;
        }

        public int SortingColumn {
            get {
                return m_Column;
            }
        }

        public System.Windows.Forms.SortOrder Sorting {
            get {
                return m_Order;
            }
        }

        #region IComparer Members

        public virtual int Compare(object x, object y) {
            int compareResult;
            int column = m_Column;
            // Until SetSorting is called the column is -1, and every pair compares as -1 without
            // the items being read.
            if (-1 == column) {
                return -1;
            }

            // Culture-sensitive text comparison; both arguments must be ListViewItems with a
            // subitem at that index, or the cast or indexer throws.
            compareResult = string.Compare(((System.Windows.Forms.ListViewItem)x).SubItems[m_Column].Text, ((System.Windows.Forms.ListViewItem)y).SubItems[column].Text);

            // Descending negates the result, e.g. "a" against "b" gives a negative value, which
            // becomes positive; any other order sorts ascending.
            if (m_Order == System.Windows.Forms.SortOrder.Descending) {
                return -compareResult;
            }
            return compareResult;
        }

        #endregion

        private int m_Column;
        private System.Windows.Forms.SortOrder m_Order;
    }
}
