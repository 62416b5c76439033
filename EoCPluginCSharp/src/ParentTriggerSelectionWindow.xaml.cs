/*
 * Dialog that lists the given stats triggers, lets the user narrow them by text and returns the
 * chosen one. The constructor copies the triggers into a bound collection, then builds a sorted,
 * filtered default view over the list's items. OnFilter passes the filter box text to the
 * TextFilter and refreshes the view, which runs FilterAvailableStrings again for each item. OK and
 * double-click close with a true dialog result and Cancel closes with false, after which the
 * caller reads Selection.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;
using System.Windows.Data;
using AlnoTix;

namespace EoCPluginCSharp
{
    /// <summary>
    /// Interaction logic for ParentTriggerSelectionWindow.xaml
    /// </summary>
    public partial class ParentTriggerSelectionWindow : Window
    {
        public ObservableCollection<StatsTrigger> AvailableItems { get; set; }

        private TextFilter m_TextFilter = new TextFilter();

        public ParentTriggerSelectionWindow(List<StatsTrigger> triggers)
        {
            // Bindings in the markup resolve against this window.
            DataContext = this;

            AvailableItems = new ObservableCollection<StatsTrigger>();
            foreach (StatsTrigger trigger in triggers)
            {
                AvailableItems.Add(trigger);
            }

            InitializeComponent();

            // This must follow InitializeComponent because m_List and its items source exist only
            // after that call.
            var view = (CollectionView)CollectionViewSource.GetDefaultView(m_List.ItemsSource);
            view.SortDescriptions.Add(new SortDescription() { PropertyName = "m_Name" });
            view.Filter = FilterAvailableStrings;

            // With no triggers the OK button is disabled, so the dialog cannot be confirmed empty.
            if (AvailableItems.Count > 0)
            {
                m_List.SelectedIndex = 0;
            }
            else
            {
                m_OK.IsEnabled = false;
            }
        }

        public StatsTrigger Selection
        {
            get
            {
                // The result is null when nothing is selected.
                return m_List.SelectedItem as StatsTrigger;
            }
        }

        private void OnOKClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void OnDoubleClick(object sender, MouseButtonEventArgs e)
        {
            OnOKClick(null, null);
        }

        private void OnFilter(object sender, RoutedEventArgs e)
        {
            m_TextFilter.FilterText = m_Filter.Text;
            CollectionViewSource.GetDefaultView(m_List.ItemsSource).Refresh();
        }

        private bool FilterAvailableStrings(object obj)
        {
            if (obj is StatsTrigger)
            {
                StatsTrigger u = obj as StatsTrigger;
                // An empty filter box shows every trigger; otherwise TextFilter decides on the
                // trigger's Name. Items that are not triggers are hidden.
                return string.IsNullOrEmpty(m_Filter.Text) || m_TextFilter.Filter(u.Name);
            }
            return false;
        }
    }
}
