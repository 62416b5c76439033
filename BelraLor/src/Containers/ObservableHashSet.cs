/*
 * Wraps a HashSet so that every change is announced. AddRange and RemoveRange keep only the items
 * that actually changed the set and report them in one CollectionChanged event, followed by a
 * PropertyChanged for Count. Add and Remove are one-item calls of these, and Clear reports a
 * Reset.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace BelraLor.Containers
{
    /// <summary>
    /// A set that reports additions and removals. AddRange and RemoveRange report all the items
    /// that actually changed in one notification.
    /// </summary>
    public class ObservableHashSet<T> : ICollection<T>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        private readonly HashSet<T> m_Items = new HashSet<T>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        public int Count
        {
            get { return m_Items.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Contains(T item)
        {
            return m_Items.Contains(item);
        }

        public void Add(T item)
        {
            AddRange(new[] { item });
        }

        public bool Remove(T item)
        {
            // True only when the item was in the set.
            return RemoveRange(new[] { item }) > 0;
        }

        /// <summary>
        /// Adds the items not in the set yet; returns how many were added.
        /// </summary>
        public int AddRange(IEnumerable<T> items)
        {
            // Where is lazy, so ToList is what performs the adds. An item counts only when
            // HashSet.Add returns true: on {1}, AddRange of [1, 2, 2] adds and reports only [2]
            // and returns 1.
            var added = items.Where(item => m_Items.Add(item)).ToList();
            // No event is raised when nothing changed.
            if (added.Count > 0)
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, added));
            return added.Count;
        }

        /// <summary>
        /// Removes the items that are in the set; returns how many were removed.
        /// </summary>
        public int RemoveRange(IEnumerable<T> items)
        {
            // Same pattern as AddRange: on {1, 2}, RemoveRange of [2, 2, 3] removes and reports
            // only [2] and returns 1.
            var removed = items.Where(item => m_Items.Remove(item)).ToList();
            if (removed.Count > 0)
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removed));
            return removed.Count;
        }

        public void Clear()
        {
            m_Items.Clear();
            // Reset is raised even when the set was already empty.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            m_Items.CopyTo(array, arrayIndex);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return m_Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void OnCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            // Listeners get the collection event before the Count notice, both synchronously on
            // the calling thread.
            var handler = CollectionChanged;
            if (handler != null)
                handler(this, args);
            var propertyHandler = PropertyChanged;
            if (propertyHandler != null)
                propertyHandler(this, new PropertyChangedEventArgs("Count"));
        }
    }
}
