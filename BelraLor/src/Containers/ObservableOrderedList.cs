using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BelraLor.Containers
{
    /// <summary>
    /// An observable list kept in the order of a comparer: items are inserted at their place, and
    /// the initial items keep the order they are given in.
    /// </summary>
    public class ObservableOrderedList<T> : ObservableCollection<T>
    {
        private readonly IComparer<T> m_Comparer;

        public ObservableOrderedList(IComparer<T> comparer)
        {
            m_Comparer = comparer ?? Comparer<T>.Default;
        }

        public ObservableOrderedList(IEnumerable<T> items, IComparer<T> comparer)
            : base(items)
        {
            m_Comparer = comparer ?? Comparer<T>.Default;
        }

        public IComparer<T> Comparer
        {
            get { return m_Comparer; }
        }

        /// <summary>
        /// Inserts after the last item that does not come after the new one, whatever index is
        /// asked for.
        /// </summary>
        protected override void InsertItem(int index, T item)
        {
            int position = Count;
            while (position > 0 && m_Comparer.Compare(this[position - 1], item) > 0)
                position--;
            base.InsertItem(position, item);
        }
    }
}
