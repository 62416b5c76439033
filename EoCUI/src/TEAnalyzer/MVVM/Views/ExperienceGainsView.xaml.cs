/*
 * Code-behind for the Experience Gains grid. Once the control loads, the grid's default collection
 * view gets a row filter and a sort by name. OnFilter copies the filter box text into a TextFilter
 * and refreshes the view. The predicate then tests the trigger name, the name or the stats,
 * depending on which entry of the filter-on list is selected.
 */
using EoCPlugin;
using AlnoTix;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace EoCUI.TEAnalyzer.MVVM.Views
{
    public partial class ExperienceGainsView : UserControl
    {
        private TextFilter m_TextFilter = new TextFilter();

        public ExperienceGainsView()
        {
            InitializeComponent();
        }

        private void UILoaded(object sender, RoutedEventArgs e)
        {
            // The default view is shared by every control bound to the same source, so the filter
            // and the sort set here apply to those controls as well.
            CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView(m_DataGrid.ItemsSource);
            view.Filter = FilterAvailableItems;
            view.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
        }

        private void OnFilter(object sender, RoutedEventArgs e)
        {
            // Switch up the filter functor so we can apply different filters during filtering
            m_TextFilter.FilterText = m_Filter.Text;
            // Refresh the UI view so it shows the new filtered data.
            CollectionViewSource.GetDefaultView(m_DataGrid.ItemsSource).Refresh();
        }

        /// <summary>
        /// Rows that are not ExperienceGainsData are hidden. When the filter box is empty, or the
        /// filter-on index is outside 0 to 2, every row is shown.
        /// </summary>
        private bool FilterAvailableItems(object obj)
        {
            ExperienceGainsData data = obj as ExperienceGainsData;

            if (data != null)
            {
                // The box text decides whether filtering applies, but matching uses the text last
                // copied into the TextFilter by OnFilter.
                if (!string.IsNullOrEmpty(m_Filter.Text))
                {
                    // Filtering by trigger name
                    if (m_FilterOn.SelectedIndex == 0)
                    {
                        return m_TextFilter.Filter(data.TriggerName);
                    }
                    // Filtering by name
                    else if (m_FilterOn.SelectedIndex == 1)
                    {
                        return m_TextFilter.Filter(data.Name);
                    }
                    // Filtering by stat 
                    else if (m_FilterOn.SelectedIndex == 2)
                    {
                        return m_TextFilter.Filter(data.Stats);
                    }
                }

                return true;
            }

            return false;
        }
    }
}
