/*
 * Groups values under keys in a plain list of key/value-list pairs, searched linearly with
 * key.Equals, so keys keep their insertion order and lookups grow with the number of keys. A key
 * is created by its first InsertElement and stays until RemoveAllElements or Clear, even after its
 * last value is removed. Values may repeat under one key, and Values and Count work across all
 * keys.
 */
using System;
using System.Collections.Generic;

namespace Synchronization.Tools
{
    public class MultiMap<KeyType, ValueType>
    {
        private class MultiMapPair
        {

            public KeyType key_;
            public List<ValueType> elements_ = new List<ValueType>();

            public MultiMapPair(KeyType key, ValueType inserter)
            {
                key_ = key;
                elements_.Add(inserter);
            }
        }

        private List<MultiMapPair> multimap_ = new List<MultiMapPair>();


        internal void RemoveAllElements()
        {

            foreach (MultiMapPair m in multimap_)
            {
                m.elements_.Clear();
            }

            multimap_.Clear();
        }


        internal void RemoveElement(ValueType inserter)
        {
            
            foreach (MultiMapPair m in multimap_)
            {
                // Removes only the first equal value from each key's list; keys emptied this way
                // still appear in Keys.
                m.elements_.Remove(inserter);
            }
        }


        public void InsertElement(KeyType key, ValueType inserter)
        {

            List<ValueType> elementList = null;

            foreach (MultiMapPair m in multimap_)
            {
                // Equals is called on the key passed in, so a null key throws here when KeyType is
                // a reference type.
                if (key.Equals(m.key_))
                {
                    elementList = m.elements_;
                    break;
                }
            }

            if (elementList != null)
            {
                elementList.Add(inserter);
            }
            else
            {
                MultiMapPair mmp = new MultiMapPair(key, inserter);
                multimap_.Add(mmp);
            }
        }


        public List<ValueType> WithKey(KeyType key)
        {
            List<ValueType> elementList = new List<ValueType>();
            foreach (MultiMapPair m in multimap_)
            {
                if (key.Equals(m.key_))
                {
                    // Returns the map's own list when the key exists, so changes to it change the
                    // map; an unknown key yields a new empty list that is not stored.
                    elementList = m.elements_;
                    break;
                }
            }
            return elementList;
        }


        public List<ValueType> Values()
        {
            List<ValueType> r = new List<ValueType>();

            foreach (MultiMapPair m in multimap_)
            {
                m.elements_.TrimExcess();
                r.AddRange(m.elements_);
            }

            return r;
        }


        public List<KeyType> Keys()
        {
            List<KeyType> r = new List<KeyType>();

            foreach (MultiMapPair m in multimap_)
            {
                r.Add(m.key_);
            }

            return r;
        }


        internal void Clear()
        {
            multimap_.Clear();
        }

        public int Count
        {
            get
            {
                int count = 0;

                multimap_.TrimExcess();
                foreach (MultiMapPair m in multimap_)
                {
                    m.elements_.TrimExcess();
                    // Counts values across all keys, not keys: key a with 2 values and key b with
                    // 1 give 3.
                    count += m.elements_.Count;
                }
                return count;
            }
        }
    }
}
