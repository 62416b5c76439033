/*
 * A single-choice counterpart of JournalListEditor: one available ListView and a filter box, set
 * up through the same JournalListEditor.SortAndFilter so both editors sort and filter alike. A
 * choice reaches SetIDCommand in two ways: double-clicking an item in the available list sends
 * that item directly, while CommitChangesCommand accepts a one-element string sequence, checks it
 * against the available items and sends the string. FilterText edits update the captured
 * TextFilter, refresh the view and move its current item to the first remaining entry.
 */
using BelraLor.Commands;
using AlnoTix;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Journal.JournalEditor.MVVM.Controls.SelectorEditors
{
    /// <summary>
    /// Either part may be absent; the matching field then stays null and filtering, double-click
    /// handling or focusing is skipped.
    /// </summary>
    [TemplatePart(Name = LVAvailableItems, Type = typeof(ListView))]
    [TemplatePart(Name = PART_FilterTextBox, Type = typeof(TextBox))]
    public class JournalSelectorEditor : Control
    {
        private const string LVAvailableItems = "LVAvailableItems";
        private const string PART_FilterTextBox = "PART_FilterTextBox";

        public static readonly DependencyProperty AvailableItemsProperty = DependencyProperty.Register(
            "AvailableItems", typeof(IEnumerable), typeof(JournalSelectorEditor), new FrameworkPropertyMetadata(null, OnAvailableItemsPropertyChanged));

        private static void OnAvailableItemsPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var editor = (JournalSelectorEditor)sender;
            // Before the template is applied, OnApplyTemplate sets up the view.
            if (editor.m_LVAvailableItems != null)
                JournalListEditor.SortAndFilter(CollectionViewSource.GetDefaultView(e.NewValue), editor.m_TextFilter);
        }

        public IEnumerable AvailableItems
        {
            get { return (IEnumerable)this.GetValue(AvailableItemsProperty); }
            set { this.SetValue(AvailableItemsProperty, value); }
        }

        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            "SelectedItem", typeof(object), typeof(JournalSelectorEditor), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public object SelectedItem
        {
            get { return this.GetValue(SelectedItemProperty); }
            set { this.SetValue(SelectedItemProperty, value); }
        }

        // Whether the popup is open or not
        public static readonly DependencyProperty IsPopupOpenProperty = DependencyProperty.Register(
            "IsPopupOpen", typeof(bool), typeof(JournalSelectorEditor), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsPopupOpenPropertyChanged));

        public bool IsPopupOpen
        {
            get { return (bool)this.GetValue(IsPopupOpenProperty); }
            set { this.SetValue(IsPopupOpenProperty, value); }
        }

        private static void OnIsPopupOpenPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as JournalSelectorEditor).OnIsPopupOpenChanged((bool)e.NewValue);
        }
        private void OnIsPopupOpenChanged(bool newValue)
        {
            if (newValue == true && this.m_FilterTextBox != null)
            {
                this.m_FilterTextBox.Focus();
            }
        }

        public static readonly DependencyProperty FieldValueProperty = DependencyProperty.Register(
            "FieldValue", typeof(object), typeof(JournalSelectorEditor), new FrameworkPropertyMetadata(null));

        public object FieldValue
        {
            get { return this.GetValue(FieldValueProperty); }
            set { this.SetValue(FieldValueProperty, value); }
        }

        public static readonly DependencyProperty DescriptionTextProperty = DependencyProperty.Register(
            "DescriptionText", typeof(string), typeof(JournalSelectorEditor), new FrameworkPropertyMetadata(string.Empty));

        public string DescriptionText
        {
            get { return (string)this.GetValue(DescriptionTextProperty); }
            set { this.SetValue(DescriptionTextProperty, value); }
        }

        // Text for filtering items
        public static readonly DependencyProperty FilterTextProperty =
            DependencyProperty.Register(
                "FilterText",
                typeof(string),
                typeof(JournalSelectorEditor),
                new FrameworkPropertyMetadata(
                    string.Empty,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnFilterTextPropertyChanged
                )
                {
                    DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });

        /// <summary>
        /// With the PropertyChanged default trigger, each keystroke bound to this property reaches
        /// the binding source immediately.
        /// </summary>
        public string FilterText
        {
            get { return (string)this.GetValue(FilterTextProperty); }
            set { this.SetValue(FilterTextProperty, value); }
        }

        private static void OnFilterTextPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((JournalSelectorEditor)sender).OnFilterTextChanged(e);
        }



        // The style used for the items of the ListView
        public static readonly DependencyProperty ListViewItemStyleProperty = DependencyProperty.Register(
            "ListViewItemStyle", typeof(Style), typeof(JournalSelectorEditor), new FrameworkPropertyMetadata(null));

        public Style ListViewItemStyle
        {
            get { return (Style)this.GetValue(ListViewItemStyleProperty); }
            set { this.SetValue(ListViewItemStyleProperty, value); }
        }

        // Command executed when committing the selection.
        public static readonly DependencyProperty SetIDCommandProperty =
            DependencyProperty.Register(
            "SetIDCommand",
            typeof(ICommand),
            typeof(JournalSelectorEditor),
            new FrameworkPropertyMetadata(null));

        public ICommand SetIDCommand
        {
            get { return (ICommand)this.GetValue(SetIDCommandProperty); }
            set { this.SetValue(SetIDCommandProperty, value); }
        }

        /// <summary>
        /// A type-wide handler, so each instance handles MouseDoubleClick without subscribing
        /// itself.
        /// </summary>
        static JournalSelectorEditor()
        {
            EventManager.RegisterClassHandler(
                typeof(JournalSelectorEditor),
                Control.MouseDoubleClickEvent,
                new RoutedEventHandler(OnControlDoubleClicked));
        }
      
        /// <summary>
        /// The filter object exists for the editor's whole lifetime; SortAndFilter captures it, and
        /// OnFilterTextChanged only changes its text.
        /// </summary>
        public JournalSelectorEditor()
        {
            // Initialize text filter
            this.m_TextFilter = new TextFilter()
            {
                FilterText = string.Empty
            };
        }

        // Text filter for filtering available items
        private TextFilter m_TextFilter;

        // The ListViews inside the template
        private ListView m_LVAvailableItems;
        private TextBox m_FilterTextBox;

        /// <summary>
        /// Null before the template is applied, when the ListView part or its ItemsSource is
        /// missing, or when the default view is not a CollectionView.
        /// </summary>
        protected CollectionView LVAvailableItemsView { get { return CollectionViewSource.GetDefaultView(this.m_LVAvailableItems?.ItemsSource) as CollectionView; } }

        /// <summary>
        /// Each read of this property builds a new DelegateCommand, so two reads return different
        /// command objects.
        /// </summary>
        public ICommand CommitChangesCommand
        {
            get
            {
                return new DelegateCommand(obj =>
                {
                    // The parameter must be an IEnumerable<string> holding exactly one element and
                    // SetIDCommand must be set; otherwise the call returns without doing anything.
                    if (!(obj is IEnumerable<string> selectedModifiers)) return;
                    if (this.SetIDCommand == null) return;
                    if (selectedModifiers.Count() != 1) return;
                    // AvailableItems must be non-null here because Cast is applied to it at once.
                    // Items whose ToString gives null or an empty string are dropped, so they can
                    // never match.
                    var availableModifiers = this.AvailableItems.Cast<object>().Select(item => item?.ToString())
                        .Where(str => !string.IsNullOrEmpty(str));
                    // A null element becomes an empty string.
                    string selectedModifier = selectedModifiers.First() ?? string.Empty;
                    // An empty choice is always forwarded, while a non-empty one must equal some
                    // available item's ToString exactly, by case-sensitive ordinal comparison.
                    // Example: with available items A and B, ["B"] executes with "B", ["C"] does
                    // nothing, [null] executes with an empty string, and ["A","B"] stopped earlier
                    // on the count check.
                    if (string.IsNullOrEmpty(selectedModifier) || availableModifiers.Any(availableModifier => availableModifier == selectedModifier))
                    {
                        if(this.SetIDCommand.CanExecute(selectedModifier))
                        {
                            this.SetIDCommand.Execute(selectedModifier);
                        }
                    }
                });
            }
        }

        private static void OnControlDoubleClicked(object sender, RoutedEventArgs e)
        {
            var clickedItem = DependencyObjectHelper.FindVisualAncestor<ListViewItem>(e.OriginalSource as DependencyObject);
            if (clickedItem != null)
            {
                var bla = sender as JournalSelectorEditor;
                // Double-clicks on items of any other ListView in the template are dropped here,
                // before OnListViewItemDoubleClicked runs.
                if (ItemsControl.ItemsControlFromItemContainer(clickedItem) == bla.m_LVAvailableItems)
                {
                    bla.OnListViewItemDoubleClicked(sender, clickedItem);
                }
            }
        }

        /// <summary>
        /// Unlike JournalListEditor, SortAndFilter is called even when the ListView part is
        /// missing; it then gets a null view and does nothing. No SelectionChanged handler is
        /// attached here.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            this.m_LVAvailableItems = this.Template.FindName(LVAvailableItems, this) as ListView;
            this.m_FilterTextBox = this.Template.FindName(PART_FilterTextBox, this) as TextBox;

            JournalListEditor.SortAndFilter(this.LVAvailableItemsView, this.m_TextFilter);
        }

        protected virtual void OnFilterTextChanged(DependencyPropertyChangedEventArgs e)
        {
            this.m_TextFilter.FilterText = (string)e.NewValue;

            // Update list view
            this.LVAvailableItemsView?.Refresh();
            // After the refresh, the current item becomes the first entry that passed the filter;
            // when nothing passes, the view has no current item.
            this.LVAvailableItemsView?.MoveCurrentToFirst();
        }


        /// <summary>
        /// Passes the data item itself, not a string or a list, to SetIDCommand; unlike
        /// CommitChangesCommand, this path does not check the item against AvailableItems.
        /// </summary>
        protected virtual void OnListViewItemDoubleClicked(object sender, ListViewItem clickedItem)
        {
            if (this.SetIDCommand != null)
            {
                var listView = ItemsControl.ItemsControlFromItemContainer(clickedItem);
                if (listView != null)
                {
                    // Retrieve list item which has been clicked on
                    object item = listView.ItemContainerGenerator.ItemFromContainer(clickedItem);
                    if (item != null)
                    {
                        if (this.SetIDCommand.CanExecute(item))
                        {
                            this.SetIDCommand.Execute(item);
                        }
                    }
                }
            }
        }
    }
}
