/*
 * A lookless WPF control for moving items between an available list and an assigned list, with a
 * text filter over the available side. OnApplyTemplate finds two ListViews and a TextBox by name
 * and prepares their default collection views: the available view gets a self-sort plus a string
 * filter through SortAndFilter, and the assigned view gets only the sort. One TextFilter instance
 * lives for the editor's lifetime and is captured by the filter delegate, so FilterText changes
 * mutate it and then refresh the view. A class-level double-click handler turns a double-clicked
 * item into a one-item list for AssignCommand or UnassignCommand, and selection changes are
 * exposed as read-only list snapshots.
 */
using BelraLor.Commands;
using AlnoTix;
using System;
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
    /// A template may omit any of these parts; the matching field then stays null and the behavior
    /// tied to it (sorting, filtering, selection tracking, focusing) is skipped.
    /// </summary>
    [TemplatePart(Name = LVAvailableItems, Type = typeof(ListView))]
    [TemplatePart(Name = LVAssignedItems, Type = typeof(ListView))]
    [TemplatePart(Name = PART_FilterTextBox, Type = typeof(TextBox))]
    public class JournalListEditor : Control
    {
        private const string LVAvailableItems = "LVAvailableItems";
        private const string LVAssignedItems = "LVAssignedItems";
        private const string PART_FilterTextBox = "PART_FilterTextBox";

        public static readonly DependencyProperty ExistingItemsProperty = DependencyProperty.Register(
            "ExistingItems", typeof(IEnumerable), typeof(JournalListEditor), new FrameworkPropertyMetadata(null));

        public IEnumerable ExistingItems
        {
            get { return (IEnumerable)this.GetValue(ExistingItemsProperty); }
            set { this.SetValue(ExistingItemsProperty, value); }
        }

        /// <summary>
        /// When AvailableItems changes after the template is applied, SortAndFilter runs on the
        /// default view of the new collection; a null new value gives a null view, and
        /// SortAndFilter then does nothing.
        /// </summary>
        public static readonly DependencyProperty AvailableItemsProperty = DependencyProperty.Register(
            "AvailableItems", typeof(IEnumerable), typeof(JournalListEditor), new FrameworkPropertyMetadata(null, OnAvailableItemsPropertyChanged));

        private static void OnAvailableItemsPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var editor = (JournalListEditor)sender;
            // Before the template is applied, OnApplyTemplate sets up the view.
            if (editor.m_LVAvailableItems != null)
                SortAndFilter(CollectionViewSource.GetDefaultView(e.NewValue), editor.m_TextFilter);
        }

        public IEnumerable AvailableItems
        {
            get { return (IEnumerable)this.GetValue(AvailableItemsProperty); }
            set { this.SetValue(AvailableItemsProperty, value); }
        }

        public static readonly DependencyProperty AssignedItemsProperty = DependencyProperty.Register(
            "AssignedItems", typeof(IEnumerable), typeof(JournalListEditor), new FrameworkPropertyMetadata(null));

        public IEnumerable AssignedItems
        {
            get { return (IEnumerable)this.GetValue(AssignedItemsProperty); }
            set { this.SetValue(AssignedItemsProperty, value); }
        }

        // Whether the popup is open or not
        public static readonly DependencyProperty IsPopupOpenProperty = DependencyProperty.Register(
            "IsPopupOpen", typeof(bool), typeof(JournalListEditor), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsPopupOpenPropertyChanged));

        public bool IsPopupOpen
        {
            get { return (bool)this.GetValue(IsPopupOpenProperty); }
            set { this.SetValue(IsPopupOpenProperty, value); }
        }

        private static void OnIsPopupOpenPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as JournalListEditor).OnIsPopupOpenChanged((bool)e.NewValue);
        }
        /// <summary>
        /// Focus moves to the filter box only on the change to open; closing does nothing, and
        /// before the template is applied the box is null so nothing is focused.
        /// </summary>
        private void OnIsPopupOpenChanged(bool newValue)
        {
            if (newValue == true && this.m_FilterTextBox != null)
            {
                this.m_FilterTextBox.Focus();
            }
        }

        // Text for filtering items
        public static readonly DependencyProperty FilterTextProperty =
            DependencyProperty.Register(
                "FilterText",
                typeof(string),
                typeof(JournalListEditor),
                new FrameworkPropertyMetadata(
                string.Empty,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                OnFilterTextPropertyChanged
                )
                {
                    DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });

        /// <summary>
        /// The PropertyChanged default trigger makes a two-way binding push every change to its
        /// source at once instead of on lost focus.
        /// </summary>
        public string FilterText
        {
            get { return (string)this.GetValue(FilterTextProperty); }
            set { this.SetValue(FilterTextProperty, value); }
        }

        /// <summary>
        /// Goes through the virtual instance method so derived editors can extend what a filter
        /// change does.
        /// </summary>
        private static void OnFilterTextPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((JournalListEditor)sender).OnFilterTextChanged(e);
        }

        // The style used for the items of the ListView
        public static readonly DependencyProperty ListViewItemStyleProperty = DependencyProperty.Register(
            "ListViewItemStyle", typeof(Style), typeof(JournalListEditor), new FrameworkPropertyMetadata(null));

        public Style ListViewItemStyle
        {
            get { return (Style)this.GetValue(ListViewItemStyleProperty); }
            set { this.SetValue(ListViewItemStyleProperty, value); }
        }

        // Command executed when a new element should be assigned
        public static readonly DependencyProperty AssignCommandProperty =
            DependencyProperty.Register(
            "AssignCommand",
            typeof(ICommand),
            typeof(JournalListEditor),
            new FrameworkPropertyMetadata(null));

        public ICommand AssignCommand
        {
            get { return (ICommand)this.GetValue(AssignCommandProperty); }
            set { this.SetValue(AssignCommandProperty, value); }
        }

        // Command executed when an element is to be removed
        public static readonly DependencyProperty UnassignCommandProperty =
            DependencyProperty.Register(
            "UnassignCommand",
            typeof(ICommand),
            typeof(JournalListEditor),
            new FrameworkPropertyMetadata(null));

        public ICommand UnassignCommand
        {
            get { return (ICommand)this.GetValue(UnassignCommandProperty); }
            set { this.SetValue(UnassignCommandProperty, value); }
        }

        // Command executed when committing the assigned items.
        public static readonly DependencyProperty CommitChangesCommandProperty =
            DependencyProperty.Register(
            "CommitChangesCommand",
            typeof(ICommand),
            typeof(JournalListEditor),
            new FrameworkPropertyMetadata(null));

        public ICommand CommitChangesCommand
        {
            get { return (ICommand)this.GetValue(CommitChangesCommandProperty); }
            set { this.SetValue(CommitChangesCommandProperty, value); }
        }

        // The list of currently selected available items
        private static readonly DependencyPropertyKey SelectedAvailableItemsPropertyKey = DependencyProperty.RegisterReadOnly(
            "SelectedAvailableItems", typeof(IList), typeof(JournalListEditor), new FrameworkPropertyMetadata(new List<object>()));

        /// <summary>
        /// The setter is private and is called only from the SelectionChanged handlers below, so
        /// outside code can read the selection but not set it.
        /// </summary>
        public static readonly DependencyProperty SelectedAvailableItemsProperty = SelectedAvailableItemsPropertyKey.DependencyProperty;

        /// <summary>
        /// Until the first selection change this returns the metadata default, which is a single
        /// empty List&lt;object&gt; created at registration and shared by every editor instance.
        /// </summary>
        public IList SelectedAvailableItems
        {
            get { return (IList)this.GetValue(SelectedAvailableItemsProperty); }
            private set { this.SetValue(SelectedAvailableItemsPropertyKey, value); }
        }

        // The list of currently selected assigned items
        private static readonly DependencyPropertyKey SelectedAssignedItemsPropertyKey = DependencyProperty.RegisterReadOnly(
            "SelectedAssignedItems", typeof(IList), typeof(JournalListEditor), new FrameworkPropertyMetadata(new List<object>()));

        public static readonly DependencyProperty SelectedAssignedItemsProperty = SelectedAssignedItemsPropertyKey.DependencyProperty;

        public IList SelectedAssignedItems
        {
            get { return (IList)this.GetValue(SelectedAssignedItemsProperty); }
            private set { this.SetValue(SelectedAssignedItemsPropertyKey, value); }
        }

        /// <summary>
        /// One handler registered for the type makes every instance react to MouseDoubleClick
        /// without per-instance subscriptions.
        /// </summary>
        static JournalListEditor()
        {
            EventManager.RegisterClassHandler(
                typeof(JournalListEditor),
                Control.MouseDoubleClickEvent,
                new RoutedEventHandler(OnControlDoubleClicked));
        }
        private static void OnControlDoubleClicked(object sender, RoutedEventArgs e)
        {
            // The clicked element is resolved to a ListViewItem; when none is found, the
            // double-click is ignored.
            var clickedItem = DependencyObjectHelper.FindVisualAncestor<ListViewItem>(e.OriginalSource as DependencyObject);
            if (clickedItem != null)
            {
                (sender as JournalListEditor).OnListViewItemDoubleClicked(sender, clickedItem);
            }
        }

        /// <summary>
        /// The filter object is created here and never replaced, which matters because the delegate
        /// installed by SortAndFilter captures this exact instance.
        /// </summary>
        public JournalListEditor()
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
        /// <summary>
        /// These fields are null until OnApplyTemplate runs and stay null when the template lacks
        /// the named part.
        /// </summary>
        private ListView m_LVAssignedItems;
        private TextBox m_FilterTextBox;

        /// <summary>
        /// Default views of each ListView's ItemsSource; null before the template is applied, when
        /// ItemsSource is null, or when that default view is not a CollectionView.
        /// </summary>
        protected CollectionView LVAvailableItemsView { get { return CollectionViewSource.GetDefaultView(this.m_LVAvailableItems?.ItemsSource) as CollectionView; } }
        protected CollectionView LVAssignedItemsView { get { return CollectionViewSource.GetDefaultView(this.m_LVAssignedItems?.ItemsSource) as CollectionView; } }

        // Manages the selection of available items
        private void OnAvailableItemsSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A fresh List copy is assigned on each change so the property receives a new
            // reference and raises change notification; editing a list in place would never call
            // SetValue.
            this.SelectedAvailableItems = this.m_LVAvailableItems.SelectedItems.Cast<object>().ToList();
        }

        // Manages the selection of assigned items
        private void OnAssignedItemsSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same snapshot approach as for the available side, applied to the assigned list.
            this.SelectedAssignedItems = this.m_LVAssignedItems.SelectedItems.Cast<object>().ToList();
        }


        /// <summary>
        /// Sorts the available items by themselves and passes string items through the text filter;
        /// the selector editor's available items are set up the same way.
        /// </summary>
        internal static void SortAndFilter(ICollectionView viewAvailableItems, TextFilter textFilter)
        {
            if (viewAvailableItems != null)
            {
                // A SortDescription with no PropertyName sorts by the items themselves, so items
                // in the view must be comparable with each other.
                viewAvailableItems.SortDescriptions.Add(new SortDescription()
                {
                    Direction = ListSortDirection.Ascending
                });

                // Install filter for text-based filtering
                viewAvailableItems.Filter = recipe =>
                {
                    // Only string items are tested against the text filter and all other item
                    // types pass; for example, with filter text set, a string item's visibility
                    // depends on textFilter.Filter while an integer item stays visible. Because
                    // the delegate captures textFilter, later FilterText edits take effect on the
                    // next Refresh.
                    if (recipe is string str)
                    {
                        return textFilter.Filter(str);
                    }
                    return true;
                };
            }
        }

        /// <summary>
        /// Runs again whenever a new template is applied, re-resolving every part field from that
        /// template.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            this.m_LVAvailableItems = this.Template.FindName(LVAvailableItems, this) as ListView;
            this.m_LVAssignedItems = this.Template.FindName(LVAssignedItems, this) as ListView;
            this.m_FilterTextBox = this.Template.FindName(PART_FilterTextBox, this) as TextBox;

            if (this.m_LVAvailableItems != null)
            {
                // Sort and filter are set here on the view present when the template is applied,
                // and on a later AvailableItems in OnAvailableItemsPropertyChanged.
                SortAndFilter(this.LVAvailableItemsView, this.m_TextFilter);
                // SelectedAvailableItems keeps its default value until this subscription exists,
                // that is, until a template containing the part has been applied.
                this.m_LVAvailableItems.SelectionChanged += new SelectionChangedEventHandler(OnAvailableItemsSelectionChanged);
            }

            if (this.m_LVAssignedItems != null)
            {
                // The assigned list is sorted the same way as the available items but is never
                // filtered, so FilterText has no effect on it.
                CollectionView viewAssignedItems = this.LVAssignedItemsView;
                if (viewAssignedItems != null)
                {
                    viewAssignedItems.SortDescriptions.Add(new SortDescription()
                    {
                        Direction = ListSortDirection.Ascending
                    });
                }
                this.m_LVAssignedItems.SelectionChanged += new SelectionChangedEventHandler(OnAssignedItemsSelectionChanged);
            }
        }

        /// <summary>
        /// Updates the captured TextFilter and refreshes the view so the delegate from
        /// SortAndFilter re-evaluates every item. Before the template is applied the view is null
        /// and the refresh is skipped, yet the new text still applies once SortAndFilter installs
        /// the delegate, since it reads this same object.
        /// </summary>
        protected virtual void OnFilterTextChanged(DependencyPropertyChangedEventArgs e)
        {
            this.m_TextFilter.FilterText = (string)e.NewValue;

            // Update list view
            this.LVAvailableItemsView?.Refresh();
        }

        /// <summary>
        /// Chooses the command by the owning ListView: items in the available list go to
        /// AssignCommand, items in the assigned list go to UnassignCommand, and items in any other
        /// ListView are ignored. Both commands receive a one-element List&lt;object&gt;;
        /// double-clicking item X in the available list passes [X] to CanExecute and then, if
        /// allowed, to Execute.
        /// </summary>
        protected virtual void OnListViewItemDoubleClicked(object sender, ListViewItem clickedItem)
        {
            if (ItemsControl.ItemsControlFromItemContainer(clickedItem) is ListView listView)
            {
                if (listView == this.m_LVAvailableItems)
                {
                    if (this.AssignCommand != null)
                    {
                        // Retrieve list item which has been clicked on
                        object item = listView.ItemContainerGenerator.ItemFromContainer(clickedItem);
                        if (item != null)
                        {
                            List<object> items = new List<object>()
                            {
                                item
                            };
                            if (this.AssignCommand.CanExecute(items))
                            {
                                this.AssignCommand.Execute(items);
                            }
                        }
                    }
                }
                else if (listView == this.m_LVAssignedItems)
                {
                    if (this.UnassignCommand != null)
                    {
                        // Retrieve list item which has been clicked on
                        object item = listView.ItemContainerGenerator.ItemFromContainer(clickedItem);
                        if (item != null)
                        {
                            List<object> items = new List<object>()
                            {
                                item
                            };
                            // Nothing happens when the command refuses, so the item stays where it
                            // is.
                            if (this.UnassignCommand.CanExecute(items))
                            {
                                this.UnassignCommand.Execute(items);
                            }
                        }

                    }
                }
            }

        }
       
    }
}
