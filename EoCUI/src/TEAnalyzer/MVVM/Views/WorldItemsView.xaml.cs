/*
 * Code-behind for the World Items grid. On load it installs a row filter and a sort by name on the
 * grid's default view. OnFilter stores the filter box text in a TextFilter and refreshes the view
 * so the predicate runs again for every row. The predicate picks which field of a WorldItemData
 * row to test from the filter-on selection.
 */
using EoCPlugin;
using AlnoTix;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace EoCUI.TEAnalyzer.MVVM.Views
{
    public partial class WorldItemsView : UserControl
    {
        private TextFilter m_TextFilter = new TextFilter();

        public WorldItemsView()
        {
            InitializeComponent();
        }

        private void UILoaded(object sender, RoutedEventArgs e)
        {
            CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView(m_DataGrid.ItemsSource);
            // The filter set here stays in place, and later filtering only changes the
            // TextFilter's text and calls Refresh.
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
        /// The filter-on index picks the field: 0 is the trigger name, 1 and 3 the stat, 2 the root
        /// and 4 the rarity.
        /// </summary>
        private bool FilterAvailableItems(object obj)
        {
            WorldItemData data = obj as WorldItemData;

            if (data != null)
            {
                // An empty box, or any index outside 0 to 4, lets every WorldItemData row through,
                // while rows of any other type are hidden.
                if (!string.IsNullOrEmpty(m_Filter.Text))
                {
                    if (m_FilterOn.SelectedIndex == 0)
                    {
                        return m_TextFilter.Filter(data.TriggerName);
                    }                    
                    else if (m_FilterOn.SelectedIndex == 1)
                    {
                        return m_TextFilter.Filter(data.Stat);
                    }                    
                    else if (m_FilterOn.SelectedIndex == 2)
                    {
                        return m_TextFilter.Filter(data.Root);
                    }                    
                    else if (m_FilterOn.SelectedIndex == 3)
                    {
                        return m_TextFilter.Filter(data.Stat);
                    }
                    else if (m_FilterOn.SelectedIndex == 4)
                    {
                        return m_TextFilter.Filter(data.Rarity);
                    }
                }

                return true;
            }

            return false;
        }
    }
}
