/*
 * Orders list view items by their text, using the current culture's string comparison.
 */
using System.Collections;
using System.Windows.Forms;

public class ListViewItemCompare : IComparer
{
  public virtual int Compare(object x, object y)
  {
    return string.Compare(((ListViewItem)x).Text, ((ListViewItem)y).Text);
  }
}
