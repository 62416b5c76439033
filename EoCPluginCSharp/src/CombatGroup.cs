/*
 * Models a named group of combat items that UI bindings can observe. The group exposes an
 * observable item collection and a metadata object whose ValuesChanged event it subscribes to, and
 * it turns those changes into PropertyChanged notifications. A metadata change cascades from
 * "Metadata" to "GroupName" to "GroupNameAndID", so the derived display text refreshes too.
 * Filtering and editor selection are delegated to the individual items.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using AlnoTix;
using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;

namespace EoCPluginCSharp
{
	public class CombatGroup : INotifyPropertyChanged
	{
		private string m_GroupID;
		private CombatGroupMetadata m_Metadata;

		// ---- Constructors
		public CombatGroup(string groupID)
		{
			this.GroupID = groupID;

			Items = new ObservableCollection<CombatGroupItem>();
			Metadata = new CombatGroupMetadata();
		}
		// ---- Properties
		public string GroupName
		{
			get { return Metadata.GroupName; }
		}
		public string GroupID
		{
			get { return m_GroupID; }
			private set { m_GroupID = value; NotifyPropertyChanged(); }
		}
		public CombatGroupMetadata Metadata
		{
			get { return m_Metadata; }
			private set
			{
				// Detach from the previous metadata so that an instance which has been replaced no
				// longer raises notifications on this group.
				if(m_Metadata != null)
				{
					m_Metadata.ValuesChanged -= MetadataModified;
				}

				m_Metadata = value;
				
				if(m_Metadata != null)
				{
					m_Metadata.ValuesChanged += MetadataModified;
				}

				NotifyPropertyChanged();
			}
		}
		private void MetadataModified()
		{
			NotifyPropertyChanged("Metadata");
		}
		public string GroupNameAndID
		{
			get
			{
				// For example, name "Scouts" and ID "g1" give "Scouts (g1)", while an empty name
				// gives "Unnamed (g1)".
				if(this.GroupName.Length > 0)
				{
					return GroupName + " (" + this.m_GroupID + ")";
				}
				else
				{
					return "Unnamed (" + this.m_GroupID + ")";
				}
			}
		}
		public bool IsEditorSelected
		{
			// True if at least one item is selected, so an empty group reads false even after true
			// is assigned.
			get { return this.Items.Any(x => x.IsEditorSelected); }
			set
			{
				foreach (CombatGroupItem item in this.Items)
				{
					item.IsEditorSelected = value;
				}

				NotifyPropertyChanged();
			}
		}
		public ObservableCollection<CombatGroupItem> Items { get; private set; }

		// ---- Methodss

		void NotifyPropertyChanged([CallerMemberName] string propertyName="")
		{
			if(PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}

			// Raising "Metadata" re-enters this method with "GroupName", which then raises
			// "GroupNameAndID".
			if(propertyName == "Metadata")
			{
				NotifyPropertyChanged("GroupName");
			}
			else if(propertyName == "GroupName")
			{
				NotifyPropertyChanged("GroupNameAndID");
			}
		}

		public bool PassesFilter(TextFilter filter, bool considerItems)
		{
			// Items are checked only when considerItems is set and the group's own name/ID text
			// fails the filter.
			return filter.Filter(this.GroupNameAndID) || (considerItems && this.Items.Any(item => item.PassesFilter(filter)));
		}
		public void AddItem(CombatGroupItem item)
		{
			// Null items are ignored rather than stored.
			if(item != null)
			{
				this.Items.Add(item);
			}
		}
		public void RemoveItem(Guid itemGuid)
		{
			this.Items.RemoveAll(x => x.GUID == itemGuid);
		}
		public void SetItemEditorSelected(Guid itemGuid, bool isEditorSelected)
		{
			CombatGroupItem theItem = null;

			// First() throws when no element matches, so a missing item is
			// handled by catching that exception
			try
			{
				theItem = this.Items.First(x => (x.GUID == itemGuid));
			}
			catch (InvalidOperationException)
			{
				// It's fine if we don't have the one we wanted ...
			}

			// Selection is notified only when a matching item exists.
			if (theItem != null)
			{
				theItem.IsEditorSelected = isEditorSelected;
				NotifyPropertyChanged("IsEditorSelected");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;
	}
}
