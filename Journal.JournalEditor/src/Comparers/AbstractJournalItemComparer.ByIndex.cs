/*
 * Non-generic comparer that orders journal item view models by the Index of their underlying
 * model.
 */
using System;
using System.Collections;

using Journal.JournalEditor.MVVM.ViewModels.Journal;
using Journal.JournalEditor.MVVM.ViewModels.Types;

namespace Journal.JournalEditor.Comparers
{
  public sealed class AbstractJournalItemComparer : IComparer
  {
    public int Compare(object a, object b)
    {
      if (a is AbstractJournalItemViewModel xv)
      {
        if (b is AbstractJournalItemViewModel yv)
        {
          return xv.AbstractJournalItemModel.Index.CompareTo(yv.AbstractJournalItemModel.Index);
        }
      }

      // If either side is not such a view model, the pair counts as equal (0), so mixed or null
      // entries are never ordered against each other.
      return 0;
    }
  }
}
