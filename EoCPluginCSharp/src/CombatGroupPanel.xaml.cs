/*
 * Shows the level's combat groups in a filtered list sorted by group name, displays the selected
 * group's metadata in a hosted property grid, and turns button clicks and double-clicks into
 * events for an outside handler to act on. Groups are added to CombatGroups through GetGroup, and
 * each added group is then watched for item changes and metadata changes. When a group loses items
 * or its items are reset, groups left with no items are pruned. Deleting asks for confirmation
 * before raising DeleteGroup, and the export buttons hand over every group, not only those that
 * pass the filter.
 */
namespace EoCPluginCSharp
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Collections.Specialized;
	using System.Diagnostics;
	using System.Linq;
	using System.Runtime.CompilerServices;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;
	using System.Windows.Input;
	using System.Windows.Markup;
	using System.Windows.Threading;
	using BelraLor.UI;
	using AlnoTix;
	using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;

	/// <summary>
	/// Interaction logic for CombatGroupPanel.xaml
	/// </summary>
	public partial class CombatGroupPanel : UserControl, INotifyPropertyChanged
	{
		#region private field

		/// <summary>
		/// Built in code rather than XAML and placed in m_PropertyGridHost; it shows the selected
		/// group's Metadata.
		/// </summary>
		private PropertyGrid m_PropertyGrid;
		/// <summary>
		/// Holds the raw flag only; the public getter also requires a selected group.
		/// </summary>
		private bool m_GroupItemAddEnabled;
		private bool m_ExportingEnabled;
		#endregion

		#region Events

		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Raised only with a non-empty list of group items.
		/// </summary>
		public event SelectGroupExecuteHandler SelectGroup;

		public delegate void GroupActionHandler(CombatGroup groupItem);
		public delegate void GroupItemsActionHandler(List<CombatGroupItem> group);
		public delegate void GroupsActionHandler(List<CombatGroup> groups);
		public event GroupActionHandler ModifyGroup;
		public event GroupActionHandler AddEditorSelected;
		public event GroupItemsActionHandler DeleteGroup;
		public event GroupsActionHandler XMLExportGroups;
		public event GroupsActionHandler WikiExportGroups;
		public event Action AddGroup;

		#endregion

		#region public properties

		public ObservableCollection<CombatGroup> CombatGroups { get; private set; }
		public ICommand SubsetSelectedCommand { get; private set; }
		public ICommand DeleteSubsetCommand { get; private set; }

		public bool GroupItemAddEnabled
		{ 
			get
			{
				// Depends on the list selection as well as the stored flag, so the value bindings
				// see changes when the selection changes.
				return m_GroupItemAddEnabled && m_CombatGroupView.SelectedIndex >= 0;
			}
			set
			{
				m_GroupItemAddEnabled = value;
				NotifyPropertyChanged();
			}
		}

		public bool ExportingEnabled
		{
			get
			{
				return m_ExportingEnabled;
			}
			set
			{
				m_ExportingEnabled = value;
				NotifyPropertyChanged();
			}
		}
		#endregion

		public CombatGroupPanel()
		{
			// Lowers WPF binding trace output to critical messages; this is a static setting, so
			// it applies to the whole process.
			PresentationTraceSources.DataBindingSource.Switch.Level = SourceLevels.Critical;

			CombatGroups = new ObservableCollection<CombatGroup>();
			CombatGroups.CollectionChanged += CombatGroupCollectionChanged;
			SubsetSelectedCommand = new SelectGroupSubsetCommand(OnSelectGroup);
			DeleteSubsetCommand = new SelectGroupSubsetCommand(OnDeleteGroup);
			ExportingEnabled = AlnoTix.FileAccess.Instance.HasDeveloperPermissions();
			// Set before InitializeComponent so the XAML bindings resolve against this control as
			// they are created.
			DataContext = this;
			InitializeComponent();
			
			m_PropertyGrid = new PropertyGrid();
			m_PropertyGrid.CommentsVisibility = false;
			m_PropertyGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
			m_PropertyGrid.Enabled = false;
			m_PropertyGridHost.Child = m_PropertyGrid;

			// Runs after InitializeComponent because it needs the ItemsSource the XAML binds to;
			// filter and sort go on the shared default view.
			var collectionView = (CollectionView)CollectionViewSource.GetDefaultView(m_CombatGroupView.ItemsSource);
			collectionView.Filter = FilterCombatGroups;
			collectionView.SortDescriptions.Add(new SortDescription { PropertyName = "GroupName"});
		}

		#region Callback functions
		private bool FilterCombatGroups(object combatGroupObject)
		{
			// An empty filter box lets every group through, and so does any item that is not a
			// CombatGroup.
			if (string.IsNullOrEmpty(m_Filter.Text))
			{
				return true;
			}

			var filteredGroup = combatGroupObject as CombatGroup;
			if(filteredGroup != null)
			{
				var filter = new TextFilter();
				filter.FilterText = m_Filter.Text;
				// The checkbox decides whether a group's items are tested against the filter text
				// along with the group itself.
				return filteredGroup.PassesFilter(filter, m_FilterIncludeItems.IsChecked.Value);
			}
			return true;
		}

		private void OnFilterTextChanged(object sender, TextChangedEventArgs e)
		{
			var collectionView = CollectionViewSource.GetDefaultView(m_CombatGroupView.ItemsSource);
			// Refresh re-runs FilterCombatGroups on every group so the list follows each
			// keystroke.
			collectionView.Refresh();
		}

		private void OnSelectGroup(List<CombatGroupItem> group)
		{
			// An empty selection is ignored, so handlers never receive an empty list.
			if(group.Count > 0)
			{
				if(SelectGroup != null)
				{
					SelectGroup(group);
				}
			}
		}

		private void OnDeleteGroup(List<CombatGroupItem> group)
		{
			if(group.Count > 0)
			{
				string entitiesList = string.Empty;
				foreach(var item in group)
				{
					entitiesList += item.Name + ", ";
				}
				// Removes the trailing ", ": with items A and B the text goes from "A, B, " to "A,
				// B". The count check guarantees at least those two characters are present.
				entitiesList = entitiesList.Substring(0, entitiesList.Length - 2);
				// The dialog appears even when nobody handles DeleteGroup; the event is raised
				// only after a Yes.
				if(MessageBox.Show("Do you want to remove entities {" + entitiesList + "} from their combat group?", "Remove from combat group", MessageBoxButton.YesNo) == MessageBoxResult.Yes && DeleteGroup != null)
				{
					DeleteGroup(group);
				}
			}
		}

		private void DelButtonClicked(object sender, RoutedEventArgs e)
        {
			var selectedGroup = m_CombatGroupView.SelectedItem as CombatGroup;
			if(selectedGroup != null)
			{
				// ToList passes a separate list, so handlers that change the group's Items do not
				// change the list they are given.
				OnDeleteGroup(selectedGroup.Items.ToList());
			}
        }

		private void ModButtonClicked(object sender, RoutedEventArgs e)
        {
			var selectedGroup = m_CombatGroupView.SelectedItem as CombatGroup;
			if(selectedGroup != null && ModifyGroup != null)
			{
				ModifyGroup(selectedGroup);
			}
        }

		private void AddButtonClicked(object sender, RoutedEventArgs e)
        {
			if(AddGroup != null)
			{
				AddGroup();
			}
        }

		private void AddSelectedClicked(object sender, RoutedEventArgs e)
		{
			var selectedGroup = m_CombatGroupView.SelectedItem as CombatGroup;
			if(selectedGroup != null && AddEditorSelected != null)
			{
				AddEditorSelected(selectedGroup);
			}
		}

		private void GroupDoubleClicked(object sender, MouseButtonEventArgs e)
		{
			// A double-click on a group selects all of its items and then runs the same command as
			// a double-click on the items themselves.
			m_GroupItemView.SelectAll();
			SubsetSelectedCommand.Execute(m_GroupItemView.SelectedItems);
		}

		private void GroupViewSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var selectedGroup = m_CombatGroupView.SelectedItem as CombatGroup;
			if (selectedGroup != null)
			{
				m_PropertyGrid.SelectedObject = selectedGroup.Metadata;
			}
			else
			{
				m_PropertyGrid.Clear();
			}
			// Assigning the same value only raises PropertyChanged, so the getter is read again
			// against the new selection.
			GroupItemAddEnabled = m_GroupItemAddEnabled;
		}

		private void GroupItemDoubleClicked(object sender, MouseButtonEventArgs e)
		{
			SubsetSelectedCommand.Execute(m_GroupItemView.SelectedItems);
		}

		#endregion

		#region public function

		public void Reset()
		{
			CombatGroups.Clear();
		}

		/// <summary>
		/// A level's groups start empty and are filled by the level's plugin; an unloaded level
		/// leaves none.
		/// </summary>
		public void OnLevelStarted()
		{
			Reset();
		}

		public void OnLevelUnloaded()
		{
			Reset();
		}

		public bool TryGetGroup(string groupID, out CombatGroup outCombatGroup)
		{
			// SingleOrDefault throws if two groups share an ID; GetGroup adds a group only when
			// none has the ID.
			outCombatGroup = CombatGroups.SingleOrDefault(i => i.GroupID == groupID);
			return outCombatGroup != null;
		}

		public CombatGroup GetGroup(string groupID)
		{
			var outCombatGroup = CombatGroups.SingleOrDefault(i => i.GroupID == groupID);
			if(outCombatGroup == null)
			{
				// Adding it raises CombatGroupCollectionChanged, which attaches the item and
				// property handlers.
				outCombatGroup = new CombatGroup(groupID);
				CombatGroups.Add(outCombatGroup);
			}
			return outCombatGroup;
		}

		public void SetNoneEditorSelected()
		{
			foreach(var group in CombatGroups)
			{
				group.IsEditorSelected = false;
			}
		}
		#endregion

		#region private function

		void CombatGroupCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only additions are handled; removals and resets attach and detach nothing.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var group in e.NewItems)
                {
					var combatGroup = group as CombatGroup;
                    combatGroup.Items.CollectionChanged += CombatGroupItemsChanged;
					combatGroup.PropertyChanged += CombatGroupPropertyChanged;
                }
            }
        }

		private void CombatGroupPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if(e.PropertyName == "Metadata")
			{
				var combatGroup = sender as CombatGroup;
				// Refreshes the grid only when the changed metadata is the object it currently
				// shows.
				if(combatGroup != null && combatGroup.Metadata == m_PropertyGrid.SelectedObject)
				{
					m_PropertyGrid.RefreshProperties();
				}
			}
		}

		void CombatGroupItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Reset)
			{
				// Any removal or reset in any group prunes all groups that are left empty, not
				// just the sender.
				CombatGroups.RemoveAll(x => x.Items.Count <= 0);
			}
        }

		/// <summary>
		/// CallerMemberName fills in the calling property's name, so each setter raises its own
		/// name.
		/// </summary>
		private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
		{
			if(PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

        private void XMLExport(object sender, RoutedEventArgs e)
        {
			if(XMLExportGroups != null)
			{
				// Passes a copy of every group, whatever the filter currently hides.
				XMLExportGroups(CombatGroups.ToList());
			}
        }

        private void WikiExport(object sender, RoutedEventArgs e)
        {
            if (WikiExportGroups != null)
            {
				WikiExportGroups(CombatGroups.ToList());
            }
        }
        #endregion
    }
}
