/*
 * A change-notifying collection over a linked list that keeps the newest item first, so index 0 is
 * always the latest Add. Add, Remove and RemoveTail raise Count and collection events unless a
 * bulk tail trim has marked it dirty; Flush then sends one Reset and clears the mark. Clear always
 * notifies.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace MessagePlugin
{
  public partial class ObservableMessageQueue<T> : ICollection<T>, INotifyCollectionChanged, INotifyPropertyChanged
  {
    private readonly LinkedList<T> m_List = new LinkedList<T>();

    public event NotifyCollectionChangedEventHandler CollectionChanged;

    public int Count
    {
      get { return m_List.Count; }
    }

    public bool IsReadOnly
    {
      get { return false; }
    }

    protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
      var handler = CollectionChanged;
      if (handler != null)
        handler(this, e);
    }

    /// <summary>
    /// The newest item goes to the head, so the tail holds the oldest ones that RemoveTail trims.
    /// </summary>
    public void Add(T item)
    {
      m_List.AddFirst(item);
      if (m_Dirty == false)
      {
        OnPropertyChanged("Count");
        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, 0));
      }
    }

    public void Clear()
    {
      // Clear sends its Reset but leaves the dirty mark, so a later Flush still sends another.
      m_List.Clear();
      OnPropertyChanged("Count");
      OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    public bool Contains(T item)
    {
      return m_List.Contains( item );
    }

    public void CopyTo(T[] array, int arrayIndex)
    {
      m_List.CopyTo(array, arrayIndex);
    }

    public bool Remove( T item )
    {
      // The index is looked up first because the Remove event needs the position the item held.
      Int32 index = this.IndexOf(item);
      if (index < 0)
      {
        return false;
      }

      bool ret = m_List.Remove(item);
      if (m_Dirty == false)
      {
        OnPropertyChanged("Count");
        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
      }
      return ret;
    }

    /// <summary>
    /// Drops numberOfElements items from the oldest end without events and marks the queue dirty;
    /// the number must not exceed Count, since LinkedList.RemoveLast throws on an empty list.
    /// </summary>
    public void RemoveTailNoNotify( int numberOfElements )
    {
      for( int i = 0; i < numberOfElements; ++i )
      {
        m_List.RemoveLast();
      }
      m_Dirty = true;
    }

    public void RemoveTail()
    {
      if (m_List.Count == 0)
      {
        return;
      }
      T item = m_List.Last.Value;
      m_List.RemoveLast();
      if (m_Dirty == false)
      {
        OnPropertyChanged("Count");
        // The event index is the count after removal, which is the old last position: with three
        // items it reports index 2.
        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, m_List.Count));
      }
    }

    bool m_Dirty = false;
    public Boolean IsDirty
    {
      get { return m_Dirty; }
    }

    public void Flush()
    {
      if (!m_Dirty)
        return;
      m_Dirty = false;
      OnPropertyChanged("Count");
      OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    public IEnumerator<T> GetEnumerator()
    {
      return m_List.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return this.GetEnumerator();
    }

    #region INotifyPropertyChanged Members

    public event PropertyChangedEventHandler PropertyChanged;
    protected virtual void OnPropertyChanged(string propertyName)
    {
      PropertyChangedEventHandler handler = PropertyChanged;
      if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
    }

    #endregion
    
    public Int32 IndexOf( T element )
    {
      Int32 count = 0;
      foreach( T item in m_List )
      {
        // Linear scan from the head using Equals; returns the first match's position or -1.
        if (item.Equals(element))
        {
          return count;
        }
        count++;
      }

      return -1;
    }
  }
}
