/*
 * Keeps a most-recent-first list of distinct items capped at a fixed size. Add puts an item at the
 * front, moving it there if it is already present. When a new item would exceed the limit, Add
 * first drops the oldest item from the back.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelraLor.Containers
{
    public class LimitedList<T>
    {
        private readonly int limit;
        private readonly LinkedList<T> items = new LinkedList<T>();

        public LimitedList(int limit)
        {
            if (limit < 1)
            {
                throw new ArgumentException("Limit should be positive number", "limit");
            }

            this.limit = limit;
        }

        public IEnumerable<T> Items { get { return items; } }

        public void Add(T item)
        {
            if (items.Contains(item))
            {
                // An item already at the front needs no change.
                if (items.First.Value.Equals(item))
                {
                    return;
                }
                else
                {
                    items.Remove(item);
                }
            }
            else
            {
                // Eviction applies only to new items, because re-adding an existing one keeps the
                // count unchanged. For example, with limit 2 holding [b, a], Add(c) drops a and
                // gives [c, b].
                if (items.Count >= limit)
                {
                    items.RemoveLast();
                }
            }
            items.AddFirst(item);
        }

        public bool Remove(T item)
        {
            if (items.Contains(item))
            {
                items.Remove(item);
                return true;
            }
            else
            {
                return false;
            }
        }

        public void Clear()
        {
            items.Clear();
        }

        public List<T> ToList()
        {
            return items.ToList();
        }
    }
}
