/*
 * Provides two helpers for search results. MSearchSorter sorts a shared list of list-view items by
 * one subitem column, always ascending in the list itself. It applies direction by reading indices
 * in reverse through GetSortedValue and re-sorts only when the column changes or the list count
 * differs from the last sort. MFindInFilesOptions carries the search settings and a cancellation
 * source, and passes progress and results to callbacks. Results are buffered and handed on in
 * batches, and a null result marks the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace AlreRio
{
	public class MSearchSorter : IComparer<System.Windows.Forms.ListViewItem>
	{
		private int m_SortColumnIndex = 1;
		private int m_SortDir = 1;
		/// <summary>
		/// Item count at the last sort; zero forces the next SortOn to sort.
		/// </summary>
		private int m_SortCount = 0;
		private List<System.Windows.Forms.ListViewItem> m_List = null;

		public MSearchSorter(List<System.Windows.Forms.ListViewItem> list)
		{
			m_List = list;
		}

		public void SortOn( int column )
		{
			// Example: calling SortOn(2) twice first sets column 2, direction 1 and count 0, then
			// sorts. The second call only flips direction to -1 and skips sorting if the list has
			// not grown.
			if (m_SortColumnIndex == column)
				m_SortDir = -m_SortDir;
			else
			{
				m_SortDir = 1;
				m_SortColumnIndex = column;
				m_SortCount = 0;
			}
			if (m_SortCount != m_List.Count)
				PerformSort();
		}

		public void PerformSort()
		{
			m_SortCount = m_List.Count;
			m_List.Sort(this);
		}

		public System.Windows.Forms.ListViewItem GetSortedValue( int index )
		{
			// Example: with Count 5 and direction -1, index 0 returns m_List[4].
			return (m_SortDir > 0) ? m_List[index] : m_List[m_List.Count - index - 1];
		}

		virtual public int Compare(System.Windows.Forms.ListViewItem x, System.Windows.Forms.ListViewItem y)
		{
			// Null items order before non-null ones, and two nulls are equal.
			if (x == null)
				return (y==null) ? 0 : -1;
			if (y == null)
				return 1;
			// Each item needs a subitem at the sort column; texts are compared with
			// string.CompareTo, which is culture-sensitive.
			string X = x.SubItems[m_SortColumnIndex].Text;
			string Y = y.SubItems[m_SortColumnIndex].Text;
			return X.CompareTo(Y);
		}

	}

	public class MFindInFilesOptions
	{
		public delegate void OnItemFound( List<string[]> result );
		public delegate void OnProgress( string current, int count );

		private string m_Source = null;
		private string m_TextToSearch = null;
		private CancellationTokenSource m_Token = null;

		private string m_Current = null;
		private bool m_SearchInLogicalName = false;
		private bool m_SearchInUUID = false;
		private bool m_SearchInText = false;
		private bool m_SearchInFlags = false;
		private bool m_SearchInTags = false;
		private bool m_SearchInID = false;
		private bool m_MatchCases = false;
		private bool m_SearchInSubfolders = false;

		private OnProgress m_ProgressUpdater = null;
		private OnItemFound m_ItemFound = null;
		private int m_FilesDone = 0;
		/// <summary>
		/// A batch size of 1 means each result is delivered as soon as it arrives.
		/// </summary>
		private int m_BatchSize = 1;
		private List<string[]> m_ResultCache = null;
		
		public MFindInFilesOptions( string SearchText, string SourceDir,
			bool SearchInLogicalName, bool SearchInUUID, bool SearchInText, bool SearchInFlags, bool SearchInTags, bool SearchInID,
			bool MatchCases, bool SearchInSubfolders, CancellationTokenSource token, OnProgress updater, OnItemFound itemFound )
		{
			m_Source = SourceDir;
			m_TextToSearch = SearchText;
			m_Token = token;
			m_SearchInLogicalName = SearchInLogicalName;
			m_SearchInUUID = SearchInUUID;
			m_SearchInText = SearchInText;
			m_SearchInFlags = SearchInFlags;
			m_SearchInTags = SearchInTags;
			m_SearchInID = SearchInID;
			m_MatchCases = MatchCases;
			m_SearchInSubfolders = SearchInSubfolders;
			m_ProgressUpdater = updater;
			m_ItemFound = itemFound;
			m_FilesDone = 0;
			m_BatchSize = 1;
			m_ResultCache = new List<string[]>();
		}

		public string SourceDir { get { return m_Source; } }
		public string TextToSearch { get { return m_TextToSearch; } }
		public bool SearchInLogicalName { get { return m_SearchInLogicalName; } }
		public bool SearchInUUID { get { return m_SearchInUUID; } }
		public bool SearchInText { get { return m_SearchInText; } }
		public bool SearchInFlags { get { return m_SearchInFlags; } }
		public bool SearchInTags { get { return m_SearchInTags; } }
		public bool SearchInID { get { return m_SearchInID; } }
		public bool MatchCases { get { return m_MatchCases; } }
		public bool SearchInSubfolders { get { return m_SearchInSubfolders; } }
		public CancellationTokenSource Token { get { return m_Token; } }

		public void UpdateProgress( string current )
		{
			// A null file name is still reported to the callback but does not count as a finished
			// file.
			if (current != null)
				++m_FilesDone;
			m_Current = current;
			OnProgress progressUpdater = m_ProgressUpdater;
			if (progressUpdater != null)
				progressUpdater(current, m_FilesDone);
		}

		public void HandleResult( string[] result )
		{
			OnItemFound itemFound = m_ItemFound;
			if (itemFound != null)
			{
				// A null result flushes any buffered results, then calls the callback with null to
				// signal the end.
				if (result == null)
				{
					if (m_ResultCache.Count > 0)
						itemFound(m_ResultCache);
					itemFound(null);
				}
				else
				{
					// Without a callback, results are not buffered at all.
					m_ResultCache.Add(result);
					if (m_ResultCache.Count >= m_BatchSize)
					{
						itemFound(m_ResultCache);
						// A fresh list replaces the cache, so the callback keeps the list it was
						// given.
						m_ResultCache = new List<string[]>(m_BatchSize);
						// Pauses the calling thread for 10 ms after each delivered batch.
						Thread.Sleep(10);
					}
				}
			}
		}

		public string CurrentFile { get { return m_Current; } }
		public int CurrentProgress { get { return m_FilesDone; } }
	}

}
