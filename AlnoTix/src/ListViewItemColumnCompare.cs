/*
 * Orders ListView items by the text of one subitem column, so a list can be sorted by a chosen
 * column.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace AlnoTix
{
    public class ListViewItemColumnCompare : IComparer<ListViewItem>
    {
        private int m_Column;

        public ListViewItemColumnCompare(int column)
        {
            m_Column = column;
        }

        public virtual int Compare(ListViewItem x, ListViewItem y)
        {
            // Uses culture-sensitive string order; column 0 is the item's own text.
            int r = String.Compare(x.SubItems[m_Column].ToString(), y.SubItems[m_Column].ToString());

            return r;
        }
    }
}
