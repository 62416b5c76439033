/*
 * Shows the editor's current selection as a filterable, sorted list of entities in a dockable
 * panel. SelectionManager's select and deselect events keep m_Items, a GUID-keyed map of every
 * tracked entity, up to date. ApplyFilters rebuilds m_VirtualItems from that map by keeping only
 * entities that no enabled filter rejects, then sorts them by name. The virtual-mode ItemList
 * reads its rows from m_VirtualItems through RetrieveVirtualItem, so VirtualListSize must always
 * equal m_VirtualItems.Count. Context-menu actions and key handlers map rows back to entities
 * through the row's Guid Tag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;
using BelraLor;
using WeifenLuo.WinFormsUI.Docking;
using BelraLor.Controls;
using EditorFramework.Interfaces;
using System.Resources;
using System.ComponentModel;
using System.Collections;

namespace AlnoTix
{
	public partial class SelectionPanel : DockContentControl, IToolPanel
	{
		/// <summary>
		/// Sets the protected DoubleBuffered property, which ListView exposes only to subclasses,
		/// so the owner-drawn rows repaint through an off-screen buffer.
		/// </summary>
		public class DBListView : ListView
		{
			public DBListView()
			{
				this.DoubleBuffered = true;
			}
		}
		
		public virtual System.Drawing.Image ButtonImage
		{
			get { return m_ButtonImage; }
		}

		/// <summary>
		/// Each get returns a new delegate bound to this panel's handler.
		/// </summary>
		public virtual EventHandler EditorStartedHandler
		{
			get
			{
				return new EventHandler(this.Engine_OnLoaded);
			}
		}
		public virtual EventHandler EditorStoppedHandler
		{
			get
			{
				return new EventHandler(this.Engine_OnUnloaded);
			}
		}
		public virtual EventHandler ClientEditorStartedHandler
		{
			get
			{
				return null;
			}
		}
		public virtual EventHandler ClientEditorStoppedHandler
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// The panel holds nothing that needs saving.
		/// </summary>
		public virtual void Save()
		{
		}

		/// <summary>
		/// Both colours are boxed Color values, and readers cast them back with (Color).
		/// m_DefaultHighlightColor is what the clear button restores.
		/// </summary>
		protected ValueType m_DefaultHighlightColor = Color.FromArgb(255, 0, 255, 0);
		protected ValueType m_HighlightColor = Color.FromArgb(255, 0, 255, 0);

		private EventHandler<SelectionEventArgs> selectHandler;
		private EventHandler<SelectionEventArgs> deselectHandler;
		private EventHandler<PropertyChangedEventArgs> propertyChangedHandler;
		private System.Drawing.Image m_ButtonImage;
		/// <summary>
		/// Holds every selected entity, including those filtered out, keyed by GUID; UpdateText
		/// shows its count as the total.
		/// </summary>
		private Dictionary<Guid, Entity> m_Items;
		/// <summary>
		/// Holds only the rows that pass the filters, in ordinal name order. ItemList.Items[i]
		/// returns m_VirtualItems[i] itself, so edits made through ItemList change these shared
		/// objects.
		/// </summary>
		private List<ListViewItem> m_VirtualItems;
		private ObjectTextFilter m_TextFilter;
		/// <summary>
		/// The text filter always comes first; AddFilter appends type filters after it.
		/// </summary>
		private List<EditableObjectFilter> m_Filters;

		public SelectionPanel()
		{
			// Must run first, because it creates RightClickMenu and ilP4States, which the menu
			// setup below uses.
			this.InitializeComponent();

			m_Items = new Dictionary<Guid, Entity>();
			m_VirtualItems = new List<ListViewItem>();
			m_TextFilter = new ObjectTextFilter();
			m_Filters = new List<EditableObjectFilter>();
			m_Filters.Add(m_TextFilter);

			selectHandler = new EventHandler<SelectionEventArgs>(this.SelectManager_ObjectSelected);
			deselectHandler = new EventHandler<SelectionEventArgs>(SelectManager_ObjectsDeselected);
			// ObjectSelected adds this same delegate to each newly tracked entity's
			// PropertyChanged, and ObjectsDeselected removes it.
			propertyChangedHandler = new EventHandler<PropertyChangedEventArgs>(this.ObjectPropertyChanged);

			SelectionManager.Instance.ObjectsSelected += this.selectHandler;
			SelectionManager.Instance.ObjectsDeselected += this.deselectHandler;

			var openFEItem = new ToolStripMenuItem();
			openFEItem.Name = "openForEdit";
			openFEItem.Text = "Open For Edit...";
			// Index 1 of ilP4States is the open-for-edit state image.
			openFEItem.Image = this.ilP4States.Images[1];
			openFEItem.Click += new EventHandler(this.OpenForEditClick);
			var copyNameGUIDItem = new ToolStripMenuItem();
			copyNameGUIDItem.Name = "GUIDName";
			copyNameGUIDItem.Text = "Copy Name <GUID> to clipboard";
			copyNameGUIDItem.Click += new EventHandler(this.CopyNameGUIDClick);
			var copyGUIDItem = new ToolStripMenuItem();
			copyGUIDItem.Name = "GUIDNoName";
			copyGUIDItem.Text = "Copy GUID to clipboard";
			copyGUIDItem.Click += new EventHandler(this.CopyGUIDClick);
			var copyPosItem = new ToolStripMenuItem();
			copyPosItem.Name = "copyPosition";
			copyPosItem.Text = "Copy Position (X;Y) to clipboard";
			copyPosItem.Click += new EventHandler(this.CopyPositionClick);
			var deselectCurrentItem = new ToolStripMenuItem();
			deselectCurrentItem.Name = "deselectCurrent";
			deselectCurrentItem.Text = "Deselect";
			deselectCurrentItem.Click +=new EventHandler(this.DeselectCurrentClick);
			var deselectOthersItem = new ToolStripMenuItem();
			deselectOthersItem.Name = "deselectOthers";
			deselectOthersItem.Text = "Deselect others";
			deselectOthersItem.Click += new EventHandler(this.DeselectOthersClick);
			
			this.AddRightClickMenuItem(openFEItem);
			this.AddRightClickMenuItem(copyGUIDItem);
			this.AddRightClickMenuItem(copyNameGUIDItem);
			this.AddRightClickMenuItem(copyPosItem);
			this.AddRightClickMenuItem(deselectCurrentItem);
			this.AddRightClickMenuItem(deselectOthersItem);
		}

#region Context menu
		public void AddRightClickMenuItem(ToolStripMenuItem item)
		{
			this.RightClickMenu.Items.Add(item);
		}
#endregion

		/// <summary>
		/// A type filter is enabled while its button is unchecked, so an unchecked button hides the
		/// entities it rejects. Its button joins the filter toolbar after the text box.
		/// </summary>
		public void AddFilter(TypeFilterBase filter)
		{
			filter.FilterClearAllButSender += new EventHandler(this.TypeFilter_ClearAllButSender);
			filter.FilterStateChanged += new EventHandler(this.TypeFilter_CheckedChanged);
			filter.Enabled = !filter.Button.Checked;
			m_Filters.Add(filter);
			this.toolStripFilters.Items.Add(filter.Button);
		}

		#region Event handlers for outside events
		public void Engine_OnLoaded(object sender, EventArgs e)
		{
		}

		public void Engine_OnUnloaded(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Unchecks the button of every other filter whose type derives from TypeFilterBase.
		/// IsSubclassOf is false for an exact TypeFilterBase instance, so such a filter is left
		/// alone.
		/// </summary>
		public void TypeFilter_ClearAllButSender(object sender, EventArgs e)
		{
			foreach (EditableObjectFilter other in m_Filters)
			{
				if (other.GetType().IsSubclassOf(typeof(TypeFilterBase)) && other != sender)
				{
					((TypeFilterBase)other).Button.Checked = false;
				}
			}
		}

		public void TypeFilter_CheckedChanged(object sender, EventArgs e)
		{
			this.ApplyFilters();
		}
		#endregion
		public void OnLevelTemplateLoaded(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Refreshes the state icon and name of each visible row in place through the shared items,
		/// then re-sorts, since names may have changed.
		/// </summary>
		public void OnObjectsRefreshed()
		{
			for (int i = 0; i < ItemList.VirtualListSize; i++)
			{
				var lvItem = ItemList.Items[i];
				Entity obj = null;
				if (m_Items.TryGetValue((Guid)lvItem.Tag, out obj))
				{
					lvItem.StateImageIndex = GetStateImageIndex(obj);
					lvItem.Text = obj.Name;
				}
			}
			UpdateVirtualList();
			ItemList.Invalidate();
		}

		/// <summary>
		/// Name stores the GUID as text for GetItemIndex's search, and Tag stores the Guid itself,
		/// which the handlers use for lookups in m_Items.
		/// </summary>
		protected ListViewItem CreateListViewItem(Entity obj)
		{
			var result = new ListViewItem();
			result.Text = obj.Name;
			result.Name = obj.GUID.ToString();
			result.Tag = obj.GUID;
			result.StateImageIndex = GetStateImageIndex(obj);

			result.ImageIndex = obj.ImageIndex;
			return result;
		}
		/// <summary>
		/// The returned indices follow the image order in ilP4States; -1 means no state icon is
		/// drawn.
		/// </summary>
		protected int GetStateImageIndex(FileStatus status)
		{
			switch (status)
			{
				case FileStatus.InSync:
					return 0;
				case FileStatus.Open:
					return 1;
				case FileStatus.OutSync:
					return 2;
				case FileStatus.Unknown:
					return 3;
				default:
					return -1;
			}
		}

		protected int GetStateImageIndex(Entity obj)
		{
			if (ToolFramework.Instance.Configuration.UseP4)
			{
				return GetStateImageIndex(obj.VersionControlStatus);
			}
			else
				return -1;
		}

		protected void SortVirtualList()
		{
			m_VirtualItems.Sort(new ListViewItemComparer());
		}

		/// <summary>
		/// For example, with 3 of 5 selected entities passing the filters, the title reads "Current
		/// Selection (3/5)".
		/// </summary>
		protected void UpdateText()
		{
			this.Text = "Current Selection (" + ItemList.Items.Count + "/" + m_Items.Count + ")";
		}

		protected void UpdateVirtualList()
		{
			SortVirtualList();
			UpdateText();
		}

		/// <summary>
		/// Linear search over the filtered rows by GUID string; returns -1 for entities that are
		/// filtered out or not tracked.
		/// </summary>
		protected int GetItemIndex(Guid guid)
		{
			var name = guid.ToString();
			int count = m_VirtualItems.Count;
			for (int i = 0; i < count; ++i)
			{
				if (name == m_VirtualItems[i].Name)
					return i;
			}
			return -1;
		}

		protected virtual void SelectManager_ObjectSelected(object sender, SelectionEventArgs e)
		{
			// While the panel is hidden, selections are ignored here; the VisibleChanged handler
			// rebuilds m_Items when the panel is shown.
			if (Visible && sender != this)
			{
				foreach (var obj in e.Selection)
				{
					if (obj is Entity)
					{
						Entity d = (Entity)obj;

						// A duplicate GUID is skipped, so an entity is never highlighted or
						// subscribed twice.
						if (!m_Items.ContainsKey(d.GUID))
						{
							m_Items.Add(d.GUID, d);
							d.SetHighlighted(this.cbHighlightEnabled.Checked, this.m_HighlightColor);
							d.PropertyChanged += this.propertyChangedHandler;
							if (!IsFiltered(d))
							{
								// The row is appended before VirtualListSize grows, so any item
								// the list view asks for already exists; UpdateVirtualList then
								// sorts it into place.
								m_VirtualItems.Add(CreateListViewItem(d));
								ItemList.VirtualListSize++;
								UpdateVirtualList();
							}
						}
					}
				}
			}
		}

		protected virtual void SelectManager_ObjectsDeselected(object sender, SelectionEventArgs e)
		{
			// Unlike selection, deselection is processed even while the panel is hidden, so
			// highlight and subscriptions are always undone.
			if (sender != this)
			{
				foreach (var obj in e.Selection)
				{
					if (obj is Entity)
					{
						var d = (Entity)obj;
						m_Items.Remove(d.GUID);
						d.SetHighlighted(false, this.m_HighlightColor);
						d.PropertyChanged -= this.propertyChangedHandler;
						var i = GetItemIndex(d.GUID);
						if (i != -1 && i < ItemList.VirtualListSize && i >= 0)
						{
							ItemList.VirtualListSize--;
							m_VirtualItems.RemoveAt(i);
							UpdateVirtualList();
						}
					}
				}
			}
		}

#region Right click menu actions
		/// <summary>
		/// Collects the entities behind the selected rows and passes them to the version control
		/// plugin obtained through PluginService; the call is skipped when no row maps to a tracked
		/// entity.
		/// </summary>
		protected void OpenForEditClick(object sender, EventArgs e)
		{
			Entity obj = null;
			var objs = new List<Entity>(ItemList.SelectedIndices.Count);
			foreach (int index in ItemList.SelectedIndices)
			{
				var lvItem = ItemList.Items[index];
				if (lvItem.Tag != null && lvItem.Tag.GetType() == typeof(Guid))
				{
					obj = null;
					if (m_Items.TryGetValue((Guid)lvItem.Tag, out obj))
						objs.Add(obj);
				}
			}
			if (objs.Count > 0)
			{
				var p4Plugin = (IVersionControlPlugin)((PluginService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PluginService))).GetPlugin(typeof(IVersionControlPlugin));
				p4Plugin.CheckOutEntities(objs);
			}
		}

		/// <summary>
		/// Only the first selected row is used, as in the other copy actions.
		/// </summary>
		protected void CopyNameGUIDClick(object sender, EventArgs e)
		{
			if (ItemList.SelectedIndices.Count > 0)
			{
				var lvItem = ItemList.Items[ItemList.SelectedIndices[0]];
				Entity obj = null;
				if (lvItem != null && lvItem.Tag != null && lvItem.Tag.GetType() == typeof(Guid))
				{
					obj = null;
					if (m_Items.TryGetValue((Guid)lvItem.Tag, out obj))
					{
						Clipboard.SetDataObject(obj.Name + " <" + obj.GUID.ToString() + ">", true);
					}
				}
			}
		}

		protected void CopyGUIDClick(object sender, EventArgs e)
		{
			if (ItemList.SelectedIndices.Count > 0)
			{
				var lvItem = ItemList.Items[ItemList.SelectedIndices[0]];
				Entity obj = null;
				if (lvItem != null && lvItem.Tag != null && lvItem.Tag.GetType() == typeof(Guid))
				{
					obj = null;
					if (m_Items.TryGetValue((Guid)lvItem.Tag, out obj))
					{
						Clipboard.SetDataObject(obj.GUID.ToString(), true);
					}
				}
			}
		}

		protected void CopyPositionClick(object sender, EventArgs e)
		{
			if (ItemList.SelectedIndices.Count > 0)
			{
				var lvItem = ItemList.Items[ItemList.SelectedIndices[0]];
				Entity obj = null;
				if (lvItem != null && lvItem.Tag != null && lvItem.Tag.GetType() == typeof(Guid))
				{
					obj = null;
					if (m_Items.TryGetValue((Guid)lvItem.Tag, out obj))
					{
						// Casting to int truncates toward zero, so X 12.7 and Z -3.9 copy as "12;
						// -3".
						Clipboard.SetDataObject(((int)obj.Position.X).ToString() + "; " + ((int)obj.Position.Z).ToString(), true);
					}
				}
			}
		}

		protected void DeselectOthersClick(object sender, EventArgs e)
		{
			if (ItemList.SelectedIndices.Count > 0)
			{
				Entity obj = null;
				var objs = new List<ISelectable>(ItemList.SelectedIndices.Count);
				foreach (int index in ItemList.SelectedIndices)
				{
					var lvItem = ItemList.Items[index];
					if (lvItem.Tag != null && lvItem.Tag.GetType() == typeof(Guid))
					{
						obj = null;
						if (m_Items.TryGetValue((Guid)lvItem.Tag, out obj))
							objs.Add(obj);
					}
				}
				// Passes the selected entities with true as the second argument; the Delete key
				// path in OnKeyDown calls Deselect with false instead.
				SelectionManager.Instance.Select(objs, true);
			}
		}

		protected void DeselectCurrentClick(object sender, EventArgs e)
		{
			if (ItemList.SelectedIndices.Count > 0)
			{
				Entity obj = null;
				var objs = new SelectionSet();
				foreach (int index in ItemList.SelectedIndices)
				{
					var lvItem = ItemList.Items[index];
					if (lvItem.Tag != null && lvItem.Tag.GetType() == typeof(Guid))
					{
						obj = null;
						if (m_Items.TryGetValue((Guid)lvItem.Tag, out obj))
							objs.Add(obj);
					}
				}
				SelectionManager.Instance.Deselect(objs, true);
			}
		}
#endregion
		protected void ObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var d = e.m_Source as Entity;
			if (d != null)
			{
				var i = GetItemIndex(d.GUID);
				// The bounds check skips entities whose rows are filtered out. A re-sort triggered
				// by a rename can move the row; the invalidate still repaints the whole list.
				if (i >= 0 && i < ItemList.VirtualListSize)
				{
					var lvItem = ItemList.Items[i];
					lvItem.StateImageIndex = GetStateImageIndex(d);
					if (lvItem.Text != d.Name)
					{
						lvItem.Text = d.Name;
						SortVirtualList();
					}
					ItemList.Invalidate();
				}
			}
		}

		/// <summary>
		/// Sets the size to zero before clearing and to the new count after refilling, so
		/// VirtualListSize and m_VirtualItems agree before and after the rebuild.
		/// </summary>
		protected void ApplyFilters()
		{
			this.ItemList.VirtualListSize = 0;
			this.m_VirtualItems.Clear();
			foreach (Entity entity in m_Items.Values)
			{
				if (!IsFiltered(entity))
				{
					m_VirtualItems.Add(CreateListViewItem(entity));
				}
			}
			this.ItemList.VirtualListSize = m_VirtualItems.Count();
			UpdateVirtualList();
		}

		/// <summary>
		/// An enabled filter rejects an entity by returning null from Filter. One rejection is
		/// enough to hide the entity; disabled filters are never consulted.
		/// </summary>
		protected bool IsFiltered(Entity obj)
		{
			foreach(EditableObjectFilter filter in m_Filters)
			{
				if(filter.Enabled)
				{
					if(filter.Filter(obj) == null)
					{
						//filtered
						return true;
					}
				}
			}
			//not filtered
			return false;
		}

		/// <summary>
		/// Applies the checkbox state and colour to every tracked entity, including those currently
		/// filtered out of the list.
		/// </summary>
		protected void HighlightSelection()
		{
			foreach (Entity item in this.m_Items.Values)
			{
				item.SetHighlighted(this.cbHighlightEnabled.Checked, this.m_HighlightColor);
			}
		}
		
		private class ListViewItemComparer : IComparer<ListViewItem>
		{
			public virtual int Compare(ListViewItem x, ListViewItem y)
			{
				// Ordinal comparison orders by character code, so "Zeta" sorts before "alpha".
				return string.Compare(x.Text, y.Text, StringComparison.Ordinal);
			}
		}
	}
}
