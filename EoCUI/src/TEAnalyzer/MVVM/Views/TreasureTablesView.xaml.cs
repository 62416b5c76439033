/*
 * Code-behind for the treasure tables screen, which links three lists: the table list, the item
 * grid and the trigger list. On load, each list gets its own predicate, its own text filter and a
 * sort by name. Items show only when their table is selected and they pass the item text filter.
 * Triggers show only when the selected item's semicolon-separated TriggerNames names them and they
 * pass the trigger text filter. Table selection changes refresh the item grid, and item selection
 * changes refresh the trigger list, so each list is re-filtered against the current selection
 * upstream.
 */
using EoCPlugin;
using AlnoTix;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace EoCUI.TEAnalyzer.MVVM.Views
{
    public partial class TreasureTablesView : UserControl
    {
        /// <summary>
        /// There is one TextFilter per list, so each search box keeps its own text independently.
        /// </summary>
        private TextFilter m_ItemTextFilter = new TextFilter();
        private TextFilter m_TableTextFilter = new TextFilter();
        private TextFilter m_TriggerTextFilter = new TextFilter();

        public TreasureTablesView()
        {
            InitializeComponent();
        }

        private void UILoaded(object sender, RoutedEventArgs e)
        {
            // Treasure Table Data
            {
                CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView(m_DataGrid.ItemsSource);
                view.Filter = FilterAvailableItems;
                view.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
            }

            // Table List
            {
                CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView(m_TreasureTableList.ItemsSource);
                view.Filter = FilterAvailableTables;
                view.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
            }

            // Trigger Data
            {
                CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView(m_TriggerList.ItemsSource);
                view.Filter = FilterAvailableTriggers;
                view.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
            }
        }

        private void OnFilter(object sender, RoutedEventArgs e)
        {
            // Switch up the filter so we can apply different filters during filtering
            m_ItemTextFilter.FilterText = m_ItemFilter.Text;
            // Refresh the UI view so it shows the new filtered data.
            CollectionViewSource.GetDefaultView(m_DataGrid.ItemsSource).Refresh();
        }

        private void OnTableFilter(object sender, RoutedEventArgs e)
        {
            // Switch up the filter so we can apply different filters during filtering
            m_TableTextFilter.FilterText = m_TableFilter.Text;
            // Refresh the UI view so it shows the new filtered data.
            CollectionViewSource.GetDefaultView(m_TreasureTableList.ItemsSource).Refresh();
        }

        private void OnTriggerFilter(object sender, RoutedEventArgs e)
        {
            // Switch up the filter so we can apply different filters during filtering
            m_TriggerTextFilter.FilterText = m_TriggerFilter.Text;
            // Refresh the UI view so it shows the new filtered data.
            CollectionViewSource.GetDefaultView(m_TriggerList.ItemsSource).Refresh();
        }

        /// <summary>
        /// The table selection decides which items pass FilterAvailableItems, so changing it has to
        /// re-filter the item view.
        /// </summary>
        private void OnTableSelectionChangedFilter(object sender, SelectionChangedEventArgs e)
        {
            CollectionViewSource.GetDefaultView(m_DataGrid.ItemsSource).Refresh();
        }

        /// <summary>
        /// The trigger list depends on the selected item's TriggerNames, so it is re-filtered
        /// whenever the item selection changes.
        /// </summary>
        private void OnItemSelectionChangedFilter(object sender, SelectionChangedEventArgs e)
        {
            CollectionViewSource.GetDefaultView(m_TriggerList.ItemsSource).Refresh();
        }

        /// <summary>
        /// Items are shown only when their table is among the selected tables; with no table
        /// selected, displayTableItem stays false and every item is hidden.
        /// </summary>
        private bool FilterAvailableItems(object obj)
        {
            TreasureTableItemData data = obj as TreasureTableItemData;

            if (data != null)
            {
                bool canDisplay = true;

                bool displayTableItem = false;
                // Table names must match exactly: an item whose Table is "A" shows only while a
                // TreasureTableData named "A" is selected.
                foreach (object tableSelected in m_TreasureTableList.SelectedItems)
                {
                    TreasureTableData treasureTableData = tableSelected as TreasureTableData;
                    if (treasureTableData != null)
                    {
                        if (data.Table == treasureTableData.Name)
                        {
                            displayTableItem = true;
                            break;
                        }
                    }
                }

                // Combining with AND means the text filter below can only hide more rows; it never
                // shows items from tables that are not selected.
                canDisplay &= displayTableItem;

                // The filter-on index picks the column: 0 is the table, 1 the name and 2 the
                // trigger names. Any other index skips text filtering.
                if (!string.IsNullOrEmpty(m_ItemFilter.Text))
                {
                    if (m_FilterOn.SelectedIndex == 0)
                    {
                        canDisplay &= m_ItemTextFilter.Filter(data.Table);
                    }
                    else if (m_FilterOn.SelectedIndex == 1)
                    {
                        canDisplay &= m_ItemTextFilter.Filter(data.Name);
                    }
                    else if (m_FilterOn.SelectedIndex == 2)
                    {
                        canDisplay &= m_ItemTextFilter.Filter(data.TriggerNames);
                    }
                }

                return canDisplay;
            }

            return false;
        }

        /// <summary>
        /// Tables are filtered by name only, using the text last copied in by OnTableFilter; an
        /// empty box shows every table.
        /// </summary>
        private bool FilterAvailableTables(object obj)
        {
            TreasureTableData data = obj as TreasureTableData;

            if (data != null)
            {
                if (!string.IsNullOrEmpty(m_TableFilter.Text))
                {
                    return m_TableTextFilter.Filter(data.Name);
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Triggers are all hidden when no grid row is selected or when the selected row is not
        /// TreasureTableItemData.
        /// </summary>
        private bool FilterAvailableTriggers(object obj)
        {
            StatTrigger data = obj as StatTrigger;

            if (data == null)
            {
                return false;
            }

            bool canDisplay = false;

            TreasureTableItemData selectedItem = m_DataGrid.SelectedItem as TreasureTableItemData;
            if (selectedItem == null)
            {
                return false;
            }
            // For example, TriggerNames "T1;T2" shows the triggers named exactly T1 and T2; the
            // split parts are compared whole and without trimming.
            string[] triggers = selectedItem.TriggerNames.Split(';');
            foreach (var name in triggers)
            {
                if (name == data.Name)
                {
                    canDisplay = true;
                    break;
                }
            }

            // The trigger text filter can only narrow the triggers already matched by name.
            if (!string.IsNullOrEmpty(m_TriggerFilter.Text))
            {
                canDisplay &= m_TriggerTextFilter.Filter(data.Name);
            }

            return canDisplay;
        }
    }
}
