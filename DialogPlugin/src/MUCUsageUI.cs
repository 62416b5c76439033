/*
 * Provides two bindable lists, one for speaker groups and one for script flags, that each keep a
 * master list of every item and show only the items that pass a text filter. Items go in and out
 * through AddItem and RemoveItem, which update both the visible list and the master. Setting
 * Filter or calling RemoveFilter rebuilds the visible list from the master by asking the
 * FilterItem predicate about each item, and a null or empty filter shows everything. Sorting is
 * reported as unsupported, and ApplySort does nothing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

namespace AlreRio
{
    [System.Reflection.DefaultMember("Item")]
    public class FilteredSpeakerGroupList : BindingList<MSpeakerGroup>, IBindingListView
    {
        /// <summary>
        /// Master copy of every item in insertion order, while the base list holds only the subset
        /// now visible.
        /// </summary>
        private readonly List<MSpeakerGroup> m_OriginalGroups;
        private string m_Filter;
        /// <summary>
        /// Takes an item and the filter text, and must be assigned before a non-empty Filter is
        /// set, because DoFilter calls it with no null check.
        /// </summary>
        private Func<MSpeakerGroup, string, bool> m_FilterItem = null;
        public List<MSpeakerGroup> AllItems { get { return m_OriginalGroups; } }
        public virtual string Filter { get { return m_Filter; } 
            set { 
                m_Filter = value; 
                DoFilter(); 
            } }
        public virtual ListSortDescriptionCollection SortDescriptions => null;
        public virtual bool SupportsAdvancedSorting => false;
        public virtual bool SupportsFiltering => true;


        public virtual void ApplySort(ListSortDescriptionCollection sorts)
        {
        }

        public virtual void RemoveFilter()
        {
            // An empty filter makes DoFilter re-add every master item.
            m_Filter = "";
            DoFilter();
        }

        public Func<MSpeakerGroup, string, bool> FilterItem { set { m_FilterItem = value; } }
        public FilteredSpeakerGroupList()
        {
            m_OriginalGroups = new List<MSpeakerGroup>();
        }

        public void RemoveAll()
        {
            this.Clear();
            m_OriginalGroups.Clear();
        }

        public void RemoveItem(MSpeakerGroup v)
        {
            this.Remove(v);
            m_OriginalGroups.Remove(v);
        }

        public void AddItem(MSpeakerGroup v)
        {
            // The new item is shown even if it fails the current filter, and stays shown until the
            // filter is applied again.
            this.Add(v);
            m_OriginalGroups.Add(v);
        }

        /// <summary>
        /// Searches only the visible items, so a group hidden by the filter is not found, and the
        /// result is null when nothing matches.
        /// </summary>
        public MSpeakerGroup Find(string id)
        {
            foreach (var i in this)
            {
                if (i.UUID.Equals(id))
                    return i;
            }
            return null;
        }

        void DoFilter()
        {
            // Clearing and re-adding raises the base list's change events so bound controls
            // refresh, and the visible order follows the master list.
            this.Clear();
            var dofilter = !string.IsNullOrEmpty(m_Filter);
            foreach (MSpeakerGroup g in m_OriginalGroups)
            {
                if (!dofilter)
                    this.Add(g);
                else
                {
                    if (m_FilterItem(g, m_Filter))
                        this.Add(g);
                }
            }
        }
    }

    [System.Reflection.DefaultMember("Item")]
    public class FilteredScriptFlagList : BindingList<MScriptFlag>, IBindingListView
    {
        /// <summary>
        /// Same master-plus-visible arrangement as the speaker group list.
        /// </summary>
        private readonly List<MScriptFlag> m_OriginalGroups;
        private string m_Filter;
        private Func<MScriptFlag, string, bool> m_FilterItem = null;

        public List<MScriptFlag> AllItems { get { return m_OriginalGroups; } }
        public virtual string Filter
        {
            get { return m_Filter; }
            set
            {
                m_Filter = value;
                DoFilter();
            }
        }
        public virtual ListSortDescriptionCollection SortDescriptions => null;
        public virtual bool SupportsAdvancedSorting => false;
        public virtual bool SupportsFiltering => true;


        public virtual void ApplySort(ListSortDescriptionCollection sorts)
        {
        }

        public virtual void RemoveFilter()
        {
            m_Filter = "";
            DoFilter();
        }

        public Func<MScriptFlag, string, bool> FilterItem { set { m_FilterItem = value; } }
        public FilteredScriptFlagList()
        {
            m_OriginalGroups = new List<MScriptFlag>();
        }


        public void RemoveItem(MScriptFlag v)
        {
            this.Remove(v);
            m_OriginalGroups.Remove(v);
        }

        public void AddItem(MScriptFlag v)
        {
            this.Add(v);
            m_OriginalGroups.Add(v);
        }


        /// <summary>
        /// Works like the speaker group rebuild: with filter "x", only flags for which
        /// FilterItem(flag, "x") is true are re-added.
        /// </summary>
        void DoFilter()
        {
            this.Clear();
            var dofilter = !string.IsNullOrEmpty(m_Filter);
            foreach (MScriptFlag g in m_OriginalGroups)
            {
                if (!dofilter)
                    this.Add(g);
                else
                {
                    if (m_FilterItem(g, m_Filter))
                        this.Add(g);
                }
            }
        }
    }
}
