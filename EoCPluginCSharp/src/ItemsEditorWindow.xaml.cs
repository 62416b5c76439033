/*
 * Dialog for choosing which items are assigned, using two lists. Available items are filtered by
 * type checkboxes and search text and sorted by Name. Assigned items show a single selection in a
 * hosted property grid. Adding moves level items between the lists but copies other items, so
 * those stay available and can be assigned again; removing reverses this. The caller reads the
 * result through GetData after the window closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.ComponentModel;

using EoCPluginCSharp;
using AlnoTix;
using BelraLor.UI;
using VisualHint.SmartPropertyGrid;

namespace EoCPluginCSharp
{ 
	public partial class ItemsEditorWindow : Window
	{
        /// <summary>
        /// Windows Forms control, so it is placed in m_PropertyGridHost rather than in the XAML
        /// tree.
        /// </summary>
        private BelraLor.UI.PropertyGrid m_PropertyGrid;

        public ObservableCollection<Item> AvailableItems { get; set; }
        public ObservableCollection<Item> AssignedItems { get; set; }

        /// <summary>
        /// Shared by OnFilter, which sets its text, and FilterAvailableItems, which matches names
        /// against it.
        /// </summary>
        private TextFilter m_TextFilter = new TextFilter();


        public ItemsEditorWindow(ItemList availableItems, ItemList assignedItems, bool showLevelItems)
        {

            // Set before InitializeComponent so the XAML bindings to AvailableItems and
            // AssignedItems resolve against this window.
            this.DataContext = this;

            this.AssignedItems = new ObservableCollection<Item>();
            foreach (Item item in assignedItems)
            {
                this.AssignedItems.Add(item);
            }

            this.AvailableItems = new ObservableCollection<Item>();
            foreach (Item item in availableItems)
            {
                // A level item already assigned with the same Name, DisplayName and type is left
                // out, so each level item sits in only one list. Other types stay available
                // because adding copies them.
                if (item.ItemType == EItemType.LevelItem && this.AssignedItems.Any(i => i.Name.Equals(item.Name) && i.DisplayName.Equals(item.DisplayName) && i.ItemType.Equals(item.ItemType))) { continue; }
                this.AvailableItems.Add(item);
            }


            // Named controls such as the checkboxes and lists exist only after this call, so every
            // step below must come after it.
            InitializeComponent();

            this.m_SearchInRootTemplates.IsChecked = true;
            this.m_SearchInStats.IsChecked = true;
            this.m_SearchInWorldItems.IsChecked = true;
            if (!showLevelItems)
            {
                this.m_SearchInWorldItems.IsChecked = false;
                this.m_SearchInWorldItems.Visibility = Visibility.Collapsed;
            }
            
            // Index 0 matches the search text against either DisplayName or Name. Index 1 uses
            // Name only, and index 2 uses DisplayName only.
            m_FilterOn.SelectedIndex = 0;


            m_PropertyGrid = new BelraLor.UI.PropertyGrid();
            m_PropertyGrid.CommentsVisibility = false;
            m_PropertyGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
            m_PropertyGrid.PropertyChanged += OnPropertyChanged;
            m_PropertyGrid.PropertyCreated += OnPropertyCreated;

            m_PropertyGridHost.Child = m_PropertyGrid;


            // The default view is shared with the list control, so the filter and the ascending
            // Name sort apply to what the list displays.
            CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView(this.m_AvailableItems.ItemsSource);
            view.Filter = this.FilterAvailableItems;
            view.SortDescriptions.Add(new System.ComponentModel.SortDescription("Name", System.ComponentModel.ListSortDirection.Ascending));
        }

        void OnPropertyChanged(object sender, VisualHint.SmartPropertyGrid.PropertyChangedEventArgs e)
        {
            e.PropertyEnum.CheckDefaultValue();
        }

        void OnPropertyCreated(object sender, PropertyCreatedEventArgs e)
        {
            e.PropertyEnum.CheckDefaultValue();
        }

        /// <summary>
        /// Returns a new ItemList holding the assigned items, including edits made through the
        /// property grid.
        /// </summary>
        public ItemList GetData()
        {
            ItemList itemList = new ItemList();
            itemList.AddRange(AssignedItems);
            return itemList;
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void OnAssignedItemsSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A multiple or empty selection clears the grid. Otherwise every property from
            // FirstProperty up to RightBound is visited. Amount is enabled for all types except
            // level items. The six condition and scoring properties are enabled only for root
            // template items.
            if (m_AssignedItems.SelectedItems.Count == 1)
            {
                m_PropertyGrid.SelectedObject = m_AssignedItems.SelectedItem;
                m_PropertyGrid.ExpandAllProperties(true);

                Item item = m_AssignedItems.SelectedItem as Item;

                PropertyEnumerator enumerator = m_PropertyGrid.FirstProperty;
                while (enumerator != m_PropertyGrid.RightBound)
                {
                    if (enumerator.Property.Name.Equals("Amount"))
                    {
                        if (item.ItemType == EItemType.LevelItem)
                        {
                            m_PropertyGrid.EnableProperty(enumerator, false);
                        }
                        else
                        {
                            m_PropertyGrid.EnableProperty(enumerator, true);
                        }
                    }

                    if (enumerator.Property.Name.Equals("SourceConditions") 
                        || enumerator.Property.Name.Equals("TargetConditions") 
                        || enumerator.Property.Name.Equals("ScoreModifier")
                        || enumerator.Property.Name.Equals("StartRound")
                        || enumerator.Property.Name.Equals("MinimumImpact")
                        || enumerator.Property.Name.Equals("OnlyCastOnSelf"))
                    {
                        if (item.ItemType == EItemType.RootTemplateItem)
                        {
                            m_PropertyGrid.EnableProperty(enumerator, true);
                        }
                        else
                        {
                            m_PropertyGrid.EnableProperty(enumerator, false);
                        }
                    }

                    enumerator.MoveNext();
                }
            }
            else
            {
                m_PropertyGrid.SelectedObject = null;
            }
        }

        private void AddItem()
        {
            // The selection is copied first because removing items from AvailableItems changes
            // SelectedItems while it is being walked.
            List<Item> selectedItems = new List<Item>();
            foreach (Item selectedItem in m_AvailableItems.SelectedItems)
            {
                selectedItems.Add(selectedItem);
            }

            foreach (Item selectedItem in selectedItems)
            {
                if (selectedItem.ItemType == EItemType.LevelItem)
                {
                    this.AvailableItems.Remove(selectedItem);
                    this.AssignedItems.Add(selectedItem);
                    // Level items are moved as the same object and reset. Any other type gets a
                    // fresh copy, so assigning one stats item twice gives two separate assigned
                    // entries.
                    selectedItem.Reset();
                }
                else
                {
                    this.AssignedItems.Add(new Item(selectedItem));
                }
            }
            m_AssignedItems.UnselectAll();
        }

        private void OnAddItemClick(object sender, RoutedEventArgs e)
        {
            AddItem();            
        }

        private void RemoveItem()
        {
            // The selection is copied first because AssignedItems is changed inside the loop.
            List<Item> selectedItems = new List<Item>();
            foreach (Item item in m_AssignedItems.SelectedItems)
            {
                selectedItems.Add(item);
            }

            foreach (Item selectedItem in selectedItems)
            {
                // Level items always go back to the available list. Other items return only when
                // no equal item is already there. For example, after assigning a stats item twice,
                // removing both copies adds neither back, because the original stayed available.
                if (selectedItem.ItemType == EItemType.LevelItem
                    || !AvailableItems.Any(availableItem => availableItem.ItemsAreEqual(selectedItem)))
                {
                    this.AvailableItems.Add(selectedItem);
                }
                this.AssignedItems.Remove(selectedItem);
            }

        }

        private void OnRemoveItemClick(object sender, RoutedEventArgs e)
        {
            RemoveItem();
        }

        private void OnOKClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void OnFilter(object sender, RoutedEventArgs e)
        {
            this.m_TextFilter.FilterText = this.m_Filter.Text;
            // Refreshing makes the view run FilterAvailableItems again for every item.
            CollectionViewSource.GetDefaultView(this.m_AvailableItems.ItemsSource).Refresh();
        }

        private bool FilterAvailableItems(object obj)
        {
            if (obj is Item)
            {
                Item item = obj as Item;

                // An unchecked or indeterminate checkbox hides its type. A level item is hidden
                // even when the text matches, and it is always hidden when showLevelItems was
                // false.
                if (!(m_SearchInRootTemplates.IsChecked.HasValue && m_SearchInRootTemplates.IsChecked.Value && item.ItemType.Equals(EItemType.RootTemplateItem)
                    || m_SearchInStats.IsChecked.HasValue && m_SearchInStats.IsChecked.Value && item.ItemType.Equals(EItemType.StatsItem)
                    || m_SearchInWorldItems.IsChecked.HasValue && m_SearchInWorldItems.IsChecked.Value && item.ItemType.Equals(EItemType.LevelItem)))
                {
                    return false;
                }

                if (!String.IsNullOrEmpty(this.m_Filter.Text))
                {
                    // A selected index outside 0 to 2 while text is present reaches the final
                    // return false, which hides every item.
                    if (m_FilterOn.SelectedIndex == 0)
                    {
                        return (m_TextFilter.Filter(item.DisplayName) || m_TextFilter.Filter(item.Name));
                    }
                    else if (m_FilterOn.SelectedIndex == 1)
                    {
                        return (m_TextFilter.Filter(item.Name));
                    }
                    else if (m_FilterOn.SelectedIndex == 2)
                    {
                        return (m_TextFilter.Filter(item.DisplayName));
                    }
                }
                else
                {
                    return true;
                }                
            }
            // Any object that is not an Item is never shown.
            return false;
        }

        /// <summary>
        /// A double-click adds the current selection, just like the add button.
        /// </summary>
        private void OnAvailableItemsMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            AddItem();
        }

        private void OnAssignedItemsMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click removes the current assigned selection, just like the remove button.
            RemoveItem();
        }
    }
}
