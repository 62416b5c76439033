using System;
using System.Collections.Generic;
using System.Linq;

namespace BelraLor
{
    public static class EnumerableExtension
    {
        /// <summary>
        /// Orders the items with a comparison; items that compare equal keep their order.
        /// </summary>
        public static IEnumerable<T> SortBy<T>(this IEnumerable<T> source, Comparison<T> comparison)
        {
            return source.OrderBy(item => item, Comparer<T>.Create(comparison));
        }

        /// <summary>
        /// Takes the item at oldIndex out and puts it back at newIndex; the items between shift.
        /// </summary>
        public static void Move<T>(this IList<T> list, int oldIndex, int newIndex)
        {
            T item = list[oldIndex];
            list.RemoveAt(oldIndex);
            list.Insert(newIndex, item);
        }
    }
}
