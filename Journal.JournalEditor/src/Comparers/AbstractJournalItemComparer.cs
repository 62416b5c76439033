/*
 * Orders journal item view models by calling CompareTo on the first item's Name with the second's;
 * a null x or x.Name throws.
 */
using System;
using System.Collections.Generic;

using Journal.JournalEditor.MVVM.ViewModels.Journal;

namespace Journal.JournalEditor.Comparers
{
  public sealed class AbstractJournalItemComparer<T> : IComparer<T>
    where T : AbstractJournalItemViewModel
  {
    public int Compare(T x, T y)
    {
      return x.Name.CompareTo(y.Name);
    }
  }
}
