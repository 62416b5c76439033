/*
 * A dialog that lets the user move strings between an "available" list and an "assigned" list,
 * with an optional context column and a text filter on the available list. Each constructor builds
 * both ObservableCollections and sets DataContext to the window before InitializeComponent, so the
 * XAML bindings find them. It then attaches FilterAvailableStrings to the available list's default
 * collection view. Buttons and double-clicks move the selected StringValue objects from one
 * collection to the other. After OK sets DialogResult to true, the caller reads the assigned
 * values back through GetData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Collections.ObjectModel;
using DortaLor;
using AlnoTix;
using VisualHint.SmartPropertyGrid;

namespace EoCPluginCSharp
{
    /// <summary>
    /// Interaction logic for StringListEditorWindow.xaml
    /// </summary>
    public partial class StringListEditorWindow : Window
    {
        /// <summary>
        /// Pairs a string with an optional context string shown beside it. StringValue does not
        /// override Equals, so the Any checks in the add and remove methods match the same object,
        /// not equal text.
        /// </summary>
        public class StringValue
        {
            public StringValue(string s, string c = "")
            {
                m_Value = s;
                m_Context = c;
            }

            public string Value
            {
                get
                {
                    return m_Value;
                }
                set
                {
                    m_Value = value;
                }
            }

            public string Context
            {
                get
                {
                    return m_Context;
                }
                set
                {
                    m_Context = value;
                }
            }

            private string m_Value;
            private string m_Context;
        }

        public string ContextHeader { get; private set; }
        public ObservableCollection<StringValue> AvailableStrings { get; set; }
        public ObservableCollection<StringValue> AssignedStrings { get; set; }

        /// <summary>
        /// Shared by OnFilter, which sets its text, and by FilterAvailableStrings, which tests each
        /// available value against it.
        /// </summary>
        AlnoTix.TextFilter m_TextFilter = new AlnoTix.TextFilter();

        /// <summary>
        /// Assigned strings are loaded first. Any available string whose text already appears among
        /// them is skipped, so a string shows in only one list. Context is empty for every entry in
        /// this form.
        /// </summary>
        public StringListEditorWindow(MStringList availableStrings, MStringList assignedStrings)
        {
            ContextHeader = "Context";
            this.DataContext = this;
            AssignedStrings = new ObservableCollection<StringValue>();
            foreach (string str in assignedStrings) AssignedStrings.Add(new StringValue(str));
            AvailableStrings = new ObservableCollection<StringValue>();
            foreach (string str in availableStrings)
            {
                if (!AssignedStrings.Any(i => i.Value.Equals(str))) AvailableStrings.Add(new StringValue(str));
            }
            // Must run before the filter setup, because m_AvailableStrings is created by
            // InitializeComponent.
            InitializeComponent();
            ((CollectionView)CollectionViewSource.GetDefaultView(m_AvailableStrings.ItemsSource)).Filter = FilterAvailableStrings;
        }
        /// <summary>
        /// contextStrings runs parallel to availableStrings by index, so it needs at least as many
        /// entries. Each assigned string is looked up in availableStrings to get its context; if it
        /// is not found, IndexOf returns -1 and the indexer throws. For example, available [A, B,
        /// C] with contexts [x, y, z] and assigned [C] gives available A(x), B(y) and assigned
        /// C(z).
        /// </summary>
        public StringListEditorWindow(MStringList availableStrings, MStringList assignedStrings, MStringList contextStrings, string contextHeader)
        {
            ContextHeader = contextHeader;
            this.DataContext = this;
            AvailableStrings = new ObservableCollection<StringValue>();
            for (int i = 0; i < availableStrings.Count; i++)
            {
                if (!assignedStrings.Any(str => str.Equals(availableStrings[i])))
                    AvailableStrings.Add(new StringValue(availableStrings[i], contextStrings[i]));
            }
            AssignedStrings = new ObservableCollection<StringValue>();
            for (int i = 0; i < assignedStrings.Count; i++)
            {
                var index = availableStrings.IndexOf(assignedStrings[i]);
                AssignedStrings.Add(new StringValue(availableStrings[index], contextStrings[index]));
            }
            InitializeComponent();
            ((CollectionView)CollectionViewSource.GetDefaultView(m_AvailableStrings.ItemsSource)).Filter = FilterAvailableStrings;
        }

        private void OnPropertyChanged(object sender, VisualHint.SmartPropertyGrid.PropertyChangedEventArgs e)
        {
            e.PropertyEnum.CheckDefaultValue();
        }

        private void OnPropertyCreated(object sender, PropertyCreatedEventArgs e)
        {
            e.PropertyEnum.CheckDefaultValue();
        }

        /// <summary>
        /// Returns a new list of the assigned values in their current order, without the context
        /// strings.
        /// </summary>
        public MStringList GetData()
        {
            MStringList result = new MStringList();
            foreach (var entry in AssignedStrings) result.Add(entry.Value);
            return result;
        }
        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// The selection is copied to a separate list first, because removing items from
        /// AvailableStrings changes SelectedItems while it is being enumerated. Moved items are
        /// added to the end of the assigned list.
        /// </summary>
        private void AddSelectedStrings()
        {
            List<StringValue> selectedStrings = new List<StringValue>();
            foreach (var entry in m_AvailableStrings.SelectedItems) selectedStrings.Add(entry as StringValue);
            foreach (var selectedString in selectedStrings)
            {
                if (!AssignedStrings.Any(i => i.Equals(selectedString))) AssignedStrings.Add(selectedString);
                AvailableStrings.Remove(selectedString);
            }
            // Clears any old selection in the assigned list, so that a later remove acts only on
            // items the user picks there.
            m_AssignedStrings.UnselectAll();
        }

        private void OnAddStringsClick(object sender, RoutedEventArgs e)
        {
            AddSelectedStrings();
        }

        /// <summary>
        /// The mirror of AddSelectedStrings. Items that are returned go to the end of the available
        /// list, not back to their original position.
        /// </summary>
        private void RemoveSelectedStrings()
        {
            List<StringValue> selectedStrings = new List<StringValue>();
            foreach (var entry in m_AssignedStrings.SelectedItems) selectedStrings.Add(entry as StringValue);
            foreach (var selectedString in selectedStrings)
            {
                if (!AvailableStrings.Any(availableString => availableString.Equals(selectedString))) AvailableStrings.Add(selectedString);
                AssignedStrings.Remove(selectedString);
            }
            m_AvailableStrings.UnselectAll();
        }

        private void OnRemoveStringsClick(object sender, RoutedEventArgs e)
        {
            RemoveSelectedStrings();
        }

        private void OnOKClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Refreshing the default view makes WPF run FilterAvailableStrings again over every
        /// available item.
        /// </summary>
        private void OnFilter(object sender, RoutedEventArgs e)
        {
            m_TextFilter.FilterText = m_Filter.Text;
            CollectionViewSource.GetDefaultView(m_AvailableStrings.ItemsSource).Refresh();
        }

        /// <summary>
        /// An empty filter box shows every item; otherwise the TextFilter decides. Any item that is
        /// not a StringValue is hidden.
        /// </summary>
        private bool FilterAvailableStrings(object obj)
        {
            if (obj is StringValue)
            {
                var availableString = obj as StringValue;
                return string.IsNullOrEmpty(m_Filter.Text) || m_TextFilter.Filter(availableString.Value);
            }
            return false;
        }

        /// <summary>
        /// Double-clicking either list moves its current selection, the same as the matching
        /// button.
        /// </summary>
        private void OnAvailableStringsMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            AddSelectedStrings();
        }

        private void OnAssignedStringsMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            RemoveSelectedStrings();
        }
    }
}
