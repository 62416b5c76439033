/*
 * Represents one slot inside a VirtualPage, holding its item data and forwarding locking and
 * global positioning to the owning page.
 */
using System;
namespace Xceed.Wpf.DataGrid
{
	internal sealed class VirtualPageEntry
	{
		internal VirtualPageEntry(VirtualPage owner, int index)
		{
			if (owner == null)
			{
				throw new ArgumentNullException("owner");
			}
			this.m_owner = owner;
			this.m_index = index;
		}
		internal VirtualPage Owner
		{
			get
			{
				return this.m_owner;
			}
		}
		internal int Index
		{
			get
			{
				return this.m_index;
			}
		}
		internal VirtualizedItemInfo Data
		{
			get
			{
				return this.m_data;
			}
			set
			{
				this.m_data = value;
			}
		}
		internal IDisposable AcquireLock()
		{
			return this.m_owner.AcquireLock();
		}
		/// <summary>
		/// Adds this entry's offset to the page's global start, so start 100 and index 3 give 103;
		/// a negative page result is passed back unchanged.
		/// </summary>
		internal int GetGlobalIndex()
		{
			int globalIndex = this.m_owner.GetGlobalIndex();
			if (globalIndex < 0)
			{
				return globalIndex;
			}
			return globalIndex + this.m_index;
		}
		private readonly VirtualPage m_owner;
		private readonly int m_index;
		private VirtualizedItemInfo m_data;
	}
}
