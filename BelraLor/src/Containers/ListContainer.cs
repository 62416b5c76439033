/*
 * Presents a List<T2> as an IList<T1> over a base type without copying, so callers work with T1
 * while the list keeps its narrower element type. Each member converts with as. A non-null item
 * that is not a T2 makes Add and Insert throw, and makes Contains, Remove and IndexOf report
 * absence. Null passes through as null. The implicit conversion returns the same wrapped list, so
 * a change through either view shows in both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace BelraLor.Containers
{
    public class ListContainer<T1, T2> : IList<T1> where T1 : class where T2 : class, T1
    {
        private readonly List<T2> list;

        public static implicit operator List<T2>(ListContainer<T1, T2> container)
        {
            return container.list;
        }

        public ListContainer(List<T2> list)
        {
            this.list = list;
        }

        public IEnumerator<T1> GetEnumerator()
        {
            // Because T2 derives from T1, Cast only changes the static type, and enumeration
            // yields the stored objects themselves.
            return list.Cast<T1>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add(T1 item)
        {
            var castedItem = item as T2;
            if (item != null && castedItem == null)
            {
                throw new ArgumentException("item");
            }
            list.Add(castedItem);
        }

        public void Clear()
        {
            list.Clear();
        }

        public bool Contains(T1 item)
        {
            var castedItem = item as T2;
            if (item != null && castedItem == null)
            {
                return false;
            }
            return list.Contains(castedItem);
        }

        public void CopyTo(T1[] array, int arrayIndex)
        {
            // The whole array must really be a T2[]. Array covariance lets a T2[] be passed as a
            // T1[], but an array created as T1[] fails this cast and throws.
            var castedArray = array as T2[];
            if (array != null && castedArray == null)
            {
                throw new ArgumentException("array");
            }

            list.CopyTo(castedArray, arrayIndex);
        }

        public bool Remove(T1 item)
        {
            var castedItem = item as T2;
            if (item != null && castedItem == null)
            {
                return false;
            }
            return list.Remove(castedItem);
        }

        public int Count
        {
            get { return list.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public int IndexOf(T1 item)
        {
            var castedItem = item as T2;
            if (item != null && castedItem == null)
            {
                return -1;
            }
            return list.IndexOf(castedItem);
        }

        public void Insert(int index, T1 item)
        {
            var castedItem = item as T2;
            if (item != null && castedItem == null)
            {
                throw new ArgumentException("item");
            }
            list.Insert(index, castedItem);
        }

        public void RemoveAt(int index)
        {
            list.RemoveAt(index);
        }

        public T1 this[int index]
        {
            get
            {
                return list[index];
            }
            set
            {
                // The setter uses a hard cast, so a non-T2 value throws InvalidCastException
                // rather than the ArgumentException that Add and Insert raise.
                list[index] = (T2)value;
            }
        }
    }
}
