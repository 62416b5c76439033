/*
 * Splits scripts between an available list and an assigned list, and lets the user move them with
 * buttons or double-clicks. Both lists are observable collections that the XAML binds to through
 * the window, which is its own data context. A move removes a script from one list and adds it to
 * the other. The available list is filtered by the text box and sorted by name. Selecting an
 * assigned script raises an event that carries the embedded property grid, so a subscriber can
 * fill it. OK, Cancel or Escape set the dialog result, and GetData then returns the assigned
 * scripts.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Data;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;


namespace EoCPluginCSharp
{
	/// <summary>
	/// Interaktionslogik für ScriptsEditorWindow.xaml
	/// </summary>
	public partial class ScriptsEditorWindow : Window
    {
        private BelraLor.UI.PropertyGrid m_PropertyGrid;

        public event SelectedAssignedScriptChangedHandler SelectedAssignedScriptChanged;

        public ObservableCollection<ScriptItem> AvailableScripts { get; set; }
        public ObservableCollection<ScriptItem> AssignedScripts { get; set; }
        public string ConfirmationMessage { get; set; }

        public ScriptsEditorWindow() : this(new List<ScriptItem>(), new List<ScriptItem>())
        {
        }

        public ScriptsEditorWindow(List<ScriptItem> availableScripts, List<ScriptItem> assignedScripts)
        {
            DataContext = this;
            ConfirmationMessage = null;

            // The collections are built before InitializeComponent, so the bindings it creates
            // find them already filled.
            AvailableScripts = new ObservableCollection<ScriptItem>();
            foreach (var script in availableScripts)
            {
                // Scripts that are already assigned are left out, matched through List.Contains
                // and so by ScriptItem's Equals; available {A,B,C} with assigned {B} gives
                // available {A,C}.
                if (!assignedScripts.Contains(script))
                {
                    AvailableScripts.Add(script);
                }
            }

            AssignedScripts = new ObservableCollection<ScriptItem>();
            foreach (var script in assignedScripts)
            {
                AssignedScripts.Add(script);
            }

            // Set before InitializeComponent so that XAML bindings to CopyCommand read a non-null
            // command.
            CopyCommand = new ScriptsCommand(new ScriptsCommand.ExecuteHandler(CopyToClipboard));

            InitializeComponent();

            m_PropertyGrid = new BelraLor.UI.PropertyGrid();
            m_PropertyGrid.CommentsVisibility = false;
            m_PropertyGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
            m_PropertyGridHost.Child = m_PropertyGrid;

            // Filter for available scripts
            CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView(m_AvailableScripts.ItemsSource);
            // The filter and sort act on the default view of the collection, so AvailableScripts
            // itself stays unordered. No direction is set on the sort, so it is ascending.
            view.Filter = FilterAvailableScripts;
            view.SortDescriptions.Add(new SortDescription
            {
                PropertyName = "Name"
            });

            // Preview events tunnel down from the window, so Escape is seen here before a focused
            // child control can handle it.
            PreviewKeyDown += new KeyEventHandler(HandleEscape);
        }

        private bool FilterAvailableScripts(object script)
        {
            if (string.IsNullOrEmpty(m_Filter.Text))
            {
                return true;
            }
            else
            {
                // Case-insensitive substring match: filter "ab" keeps "Tab_Script" but drops
                // "Other". Items that are not ScriptItem always pass.
                return (!(script is ScriptItem) || (((ScriptItem)script).Name.IndexOf(m_Filter.Text, StringComparison.OrdinalIgnoreCase) >= 0));
            }
        }

        public ICommand CopyCommand
        {
            get;
            private set;
        }

        private void OnAddItemClick(object sender, RoutedEventArgs e)
        {
            // The selection is copied first because removing an item from the source also drops it
            // from SelectedItems, which would change that collection while it is being enumerated.
            List<ScriptItem> selectedScripts = new List<ScriptItem>();
            foreach (var script in m_AvailableScripts.SelectedItems)
            {
                selectedScripts.Add(script as ScriptItem);
            }

            foreach (var script in selectedScripts)
            {
                AssignedScripts.Add(script);
                AvailableScripts.Remove(script);
            }
        }

        private void OnRemoveItemClick(object sender, RoutedEventArgs e)
        {
            // Copied first for the same reason as in OnAddItemClick.
            List<ScriptItem> selectedScripts = new List<ScriptItem>();
            foreach (var script in m_AssignedScripts.SelectedItems)
            {
                selectedScripts.Add(script as ScriptItem);
            }

            foreach (var script in selectedScripts)
            {
                AvailableScripts.Add(script);
                AssignedScripts.Remove(script);
            }
        }

        private void OnAssignedScriptsMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // SelectedItem is null when nothing is selected, and then the double-click does
            // nothing.
            ScriptItem ressoureBinding = m_AssignedScripts.SelectedItem as ScriptItem;
            if (ressoureBinding == null)
            {
                return;
            }
            AvailableScripts.Add(ressoureBinding);
            AssignedScripts.Remove(ressoureBinding);
        }

        private void OnAvailableScriptsMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ScriptItem ressoureBinding = m_AvailableScripts.SelectedItem as ScriptItem;
            if (ressoureBinding == null)
            {
                return;
            }
            AssignedScripts.Add(ressoureBinding);
            AvailableScripts.Remove(ressoureBinding);            
        }

        private void OnFilterTextChanged(object sender, TextChangedEventArgs e)
        {
            // Refresh runs each view's filter again against the new text.
            CollectionViewSource.GetDefaultView(m_AvailableScripts.ItemsSource).Refresh();
            CollectionViewSource.GetDefaultView(m_AssignedScripts.ItemsSource).Refresh();
        }

        private void OnAssignedScriptsSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SelectedAssignedScriptChanged != null)
            {
                // The item is null when the selection is cleared, for example after the selected
                // script is moved out.
                SelectedAssignedScriptChanged(m_AssignedScripts.SelectedItem as ScriptItem, m_PropertyGrid);
            }

            // Runs after the subscriber, so the properties it placed in the grid are shown
            // expanded.
            m_PropertyGrid.ExpandAllProperties(true);
        }

        public List<ScriptItem> GetData()
        {
            List<ScriptItem> data = new List<ScriptItem>();
            // A new list is returned, so the caller's edits leave the window's collection
            // untouched.
            data.AddRange(AssignedScripts);

            return data;
        }

        private void OnOKClick(object sender, RoutedEventArgs e)
        {
            // A null or empty message skips the prompt. On Cancel the window stays open and no
            // result is set.
            if (!string.IsNullOrEmpty(ConfirmationMessage))
            {
                if (MessageBox.Show(ConfirmationMessage, "Apply Changes", MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
                {
                    return;
                }
            }

            DialogResult = true;
            Close();
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void HandleEscape(object sender, KeyEventArgs e)
        {
            if (e.Key.Equals(Key.Escape))
            {
                DialogResult = false;
                Close();
            }
        }

        private void CopyToClipboard(List<ScriptItem> selectedScripts)
        {
            string collection = "";
            foreach (var script in selectedScripts)
            {
                // Each name is followed by a line break, so scripts A and B give "A", newline,
                // "B", newline.
                collection += script.Name;
                collection += System.Environment.NewLine;
            }

            Clipboard.SetText(collection);
        }
    }
}
