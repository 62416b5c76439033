/*
 * Code-behind for the Simulated Treasure List grid. On load it installs a row filter and a sort by
 * name on the grid's default view. OnFilter stores the filter box text in a TextFilter and
 * refreshes the view. The predicate then matches the row's name, root or stat, depending on the
 * filter-on selection.
 */
using EoCPlugin;
using AlnoTix;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace EoCUI.TEAnalyzer.MVVM.Views
{
    public partial class SimulatedTreasureListView : UserControl
    {
        private TextFilter m_TextFilter = new TextFilter();

        public SimulatedTreasureListView()
        {
            InitializeComponent();
        }

        private void UILoaded(object sender, RoutedEventArgs e)
        {
            CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView(m_DataGrid.ItemsSource);
            // The predicate is re-run for every row each time OnFilter calls Refresh.
            view.Filter = FilterAvailableItems;
            view.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
        }

        private void OnFilter(object sender, RoutedEventArgs e)
        {
            // Switch up the filter so we can apply different filters during filtering
            m_TextFilter.FilterText = m_Filter.Text;
            // Refresh the UI view so it shows the new filtered data.
            CollectionViewSource.GetDefaultView(m_DataGrid.ItemsSource).Refresh();
        }

        /// <summary>
        /// Rows are treated as WorldItemData; any other type is hidden.
        /// </summary>
        private bool FilterAvailableItems(object obj)
        {
            WorldItemData data = obj as WorldItemData;

            if (data != null)
            {
                // With an empty box, or a filter-on index other than 0, 1 or 2, every row shows.
                if (!string.IsNullOrEmpty(m_Filter.Text))
                {
                    if (m_FilterOn.SelectedIndex == 0)
                    {
                        return m_TextFilter.Filter(data.Name);
                    }
                    else if (m_FilterOn.SelectedIndex == 1)
                    {
                        return m_TextFilter.Filter(data.Root);
                    }
                    else if (m_FilterOn.SelectedIndex == 2)
                    {
                        return m_TextFilter.Filter(data.Stat);
                    }
                }

                return true;
            }

            return false;
        }
    }
}
