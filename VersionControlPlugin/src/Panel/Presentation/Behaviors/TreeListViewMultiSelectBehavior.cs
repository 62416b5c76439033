using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;
using VCPlugin.Panel.Presentation.Controls;
using VCPlugin.Panel.Presentation.Events;

namespace VCPlugin.Panel.Presentation.Behaviors
{
    /// <summary>
    /// Enables selecting multiple items in a <see cref="TreeView"/> and keeps track of all the currently selected items
    /// </summary>
    /// <remarks>
    /// Use <see cref="SelectedItems"/> to track the selected items instead of <see cref="TreeView.SelectedItem"/>.</remarks>
    public sealed class TreeListViewMultiSelectBehavior : Behavior<TreeView>
    {
        /// <summary>
        /// There is no default value, so while nothing is bound the selection is not tracked in any
        /// list. The bound list must accept Add and Remove.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.Register("SelectedItems", typeof(IList), typeof(TreeListViewMultiSelectBehavior));

        public static readonly DependencyProperty IsSelectionTypeConstrainedProperty =
            DependencyProperty.Register("IsSelectionTypeConstrained", typeof(bool), typeof(TreeListViewMultiSelectBehavior), new PropertyMetadata(false));

        public static readonly DependencyProperty ClickedItemProperty =
            DependencyProperty.Register("ClickedItem", typeof(TreeViewItem), typeof(TreeListViewMultiSelectBehavior));

        private static readonly DependencyProperty AnchorItemProperty =
            DependencyProperty.Register("AnchorItem", typeof(TreeViewItem), typeof(TreeListViewMultiSelectBehavior));

        /// <summary>
        /// Per-item selection state. Apart from OnTreeViewItemItemsChanged, its change callback is
        /// the only place the bound list gains or loses entries.
        /// </summary>
        public static readonly DependencyProperty IsItemSelectedProperty =
            DependencyProperty.RegisterAttached("IsItemSelected", typeof(bool), typeof(TreeListViewMultiSelectBehavior), new FrameworkPropertyMetadata(OnIsItemSelectedChanged));

        /// <summary>
        /// Tries to get the first anchestor of type T for a object in the VisualTree
        /// </summary>
        public static T FindVisualAncestor<T>(DependencyObject child) where T : DependencyObject
        {
            if (child == null)
            {
                return null;
            }
            // The search starts at the parent, so the child itself is never returned;
            // IsAssignableFrom also matches subclasses of T.
            do
            {
                child = VisualTreeHelper.GetParent(child);
            }
            while (child != null && !typeof(T).IsAssignableFrom(child.GetType()));
            return child as T;
        }

        /// <summary>
        /// Gets the effective selection
        /// </summary>
        public IList SelectedItems
        {
            get
            {
                return this.GetValue(SelectedItemsProperty) as IList;
            }
            set
            {
                this.SetValue(SelectedItemsProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets whether only one type of tree view item may be selected at a time.
        /// I.e. only items with the same template may be selected.
        /// </summary>
        /// <remarks>"Type" here refers to <see cref="object.GetType()"/> on the source objects the <see cref="TreeViewItem"/>s represent, not reflection API.</remarks>
        public bool IsSelectionTypeConstrained
        {
            get { return (bool)this.GetValue(IsSelectionTypeConstrainedProperty); }
            set { this.SetValue(IsSelectionTypeConstrainedProperty, value); }
        }

        /// <summary>
        /// Gets the item the mouse was clicked on. 
        /// </summary>
        /// <remarks>Only set when performing a left click and this item is already selected</remarks>
        public TreeViewItem ClickedItem
        {
            get { return (TreeViewItem)this.GetValue(ClickedItemProperty); }
            set { this.SetValue(ClickedItemProperty, value); }
        }

        /// <summary>
        /// Gets or sets the item that acts as the "anchor" during a continuous selection such as initiated by shift + mouse click.
        /// </summary>
        private TreeViewItem AnchorItem
        {
            get { return (TreeViewItem)this.GetValue(AnchorItemProperty); }
            set { this.SetValue(AnchorItemProperty, value); }
        }

        /// <summary>
        /// target must not be null.
        /// </summary>
        public static bool GetIsItemSelected(TreeViewItem target)
        {
            return (bool)target.GetValue(IsItemSelectedProperty);
        }

        public static void SetIsItemSelected(TreeViewItem target, bool value)
        {
            target.SetValue(IsItemSelectedProperty, value);
        }

        #region Attached property callback(s)
        #region IsItemSelectedProperty
        private static void OnIsItemSelectedChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // Verify that we are currently attached to an TreeView
            TreeViewItem item = obj as TreeViewItem;

            // An item not yet in a TreeView's visual tree, or an object that is not a
            // TreeViewItem, finds no ancestor here, and the bound list is not updated for it.
            TreeView parent = FindVisualAncestor<TreeView>(item);

            // And store the item's state inside the bound property to keep the source updated

            if (parent != null)
            {
                // Get the behavior instance
                TreeListViewMultiSelectBehavior instance =
                    Interaction.GetBehaviors(parent).OfType<TreeListViewMultiSelectBehavior>().FirstOrDefault();

                // And get our bound target property
                IList boundProperty = (instance != null) ? instance.SelectedItems : null;

                if (boundProperty != null)
                {
                    // WPF raises this callback only when the value actually changes, so selecting
                    // the same item again does not add its data item twice. The list holds
                    // DataContext objects, not containers.
                    if (GetIsItemSelected(item))
                    {
                        boundProperty.Add(item.DataContext);
                    }
                    else
                    {
                        boundProperty.Remove(item.DataContext);
                    }
                }
            }
        }
        #endregion
        #endregion

        #region Methods
        protected override void OnAttached()
        {
            base.OnAttached();

            // We need to register those as event handlers for them to be raised before the ItemsControls base functionality kicks in.
            this.AssociatedObject.AddHandler(TreeListViewItem.ItemsChangedEvent, new RoutedNotifyCollectionChangedEventHandler(this.OnTreeViewItemItemsChanged), true);
            // Passing true makes these handlers run even after the TreeView or an inner control
            // has marked the event handled.
            this.AssociatedObject.AddHandler(TreeViewItem.KeyDownEvent, new KeyEventHandler(this.OnTreeViewItemKeyDown), true);
            this.AssociatedObject.AddHandler(TreeViewItem.PreviewKeyDownEvent, new KeyEventHandler(this.OnTreeViewItemPreviewKeyDown), true);
            this.AssociatedObject.AddHandler(TreeViewItem.MouseDownEvent, new MouseButtonEventHandler(this.OnTreeViewItemMouseDown), true);
            this.AssociatedObject.AddHandler(TreeViewItem.MouseUpEvent, new MouseButtonEventHandler(this.OnTreeViewItemMouseUp), true);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            // A new delegate for the same instance method compares equal, so this removes the
            // handler added in OnAttached.
            this.AssociatedObject.RemoveHandler(TreeListViewItem.ItemsChangedEvent, new RoutedNotifyCollectionChangedEventHandler(this.OnTreeViewItemItemsChanged));
            this.AssociatedObject.RemoveHandler(TreeViewItem.KeyDownEvent, new KeyEventHandler(this.OnTreeViewItemKeyDown));
            this.AssociatedObject.RemoveHandler(TreeViewItem.PreviewKeyDownEvent, new KeyEventHandler(this.OnTreeViewItemPreviewKeyDown));
            this.AssociatedObject.RemoveHandler(TreeViewItem.MouseDownEvent, new MouseButtonEventHandler(this.OnTreeViewItemMouseDown));
            this.AssociatedObject.RemoveHandler(TreeViewItem.MouseUpEvent, new MouseButtonEventHandler(this.OnTreeViewItemMouseUp));
        }

        #region Events
        /// <summary>
        /// Event raised when any items are removed
        /// </summary>
        private void OnTreeViewItemItemsChanged(object sender, RoutedNotifyCollectionChangedEventArgs e)
        {
            // If removed, remove also from our selected items list
            if (e.OldItems != null && this.SelectedItems != null)
            {
                foreach (object item in e.OldItems)
                {
                    // Data items removed from the tree are also dropped from the bound list.
                    this.SelectedItems.Remove(item);
                }
            }
        }

        /// <summary>
        /// Event raised before a key is pressed on a TreeViewItem
        /// </summary>
        private void OnTreeViewItemPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only keys whose source is the item itself are processed; keys from controls inside
            // an item are ignored.
            TreeViewItem item = e.OriginalSource as TreeViewItem;

            if (item != null)
            {
                // Special key used?
                TreeViewItem relativeItem = null;

                switch (e.Key)
                {
                    case Key.Left:
                        relativeItem = this.GetRelativeItem(item, FocusNavigationDirection.Previous);
                        // Left and Right are marked handled in the preview phase so the TreeView's
                        // own expand and collapse handling does not also run.
                        e.Handled = true;
                        break;
                    case Key.Right:
                        relativeItem = this.GetRelativeItem(item, FocusNavigationDirection.Next);
                        e.Handled = true;
                        break;
                }

                // For a collapse or an expand the returned item is the current one, so focus stays
                // and, without modifiers, it becomes the single selection.
                if (relativeItem != null)
                {
                    switch (Keyboard.Modifiers)
                    {
                        case ModifierKeys.Control:
                            // Change keyboard focus only 
                            Keyboard.Focus(relativeItem);
                            break;
                        case ModifierKeys.Shift:
                            // Select multiple items continuously
                            this.SelectMultipleItemsContinuously(relativeItem);
                            break;
                        case ModifierKeys.None:
                            // Reset selection as if the target item was clicked
                            this.SelectSingleItem(relativeItem);
                            break;
                    }

                    // Focus new item
                    relativeItem.Focus();
                }
            }
        }

        /// <summary>
        /// Event raised when a key is pressed on a TreeViewItem
        /// </summary>
        private void OnTreeViewItemKeyDown(object sender, KeyEventArgs e)
        {
            TreeViewItem item = e.OriginalSource as TreeViewItem;

            if (item != null)
            {
                TreeViewItem relativeItem = null;
                switch (e.Key)
                {
                    case Key.Down:
                        relativeItem = this.GetRelativeItem(item, FocusNavigationDirection.Down);

                        // Stop event if there is no item to move to
                        if (relativeItem == null)
                        {
                            // When a neighbour exists, the event is marked handled after the
                            // selection changes. At either end it is stopped here so the
                            // TreeView's default handling does not run.
                            e.Handled = true;
                        }
                        break;

                    case Key.Space:
                        // Toggle selection state
                        if (Keyboard.Modifiers == ModifierKeys.Control)
                        {
                            this.ToggleSingleItem(item);
                        }
                        break;
                    case Key.Up:
                        relativeItem = this.GetRelativeItem(item, FocusNavigationDirection.Up);

                        // Stop event if there is no item to move to
                        if (relativeItem == null)
                        {
                            e.Handled = true;
                        }
                        break;
                    case Key.A:
                        // Select all items on same tree level only
                        if (Keyboard.Modifiers == ModifierKeys.Control)
                        {
                            this.SelectSiblings(item);
                        }
                        break;
                }

                if (relativeItem != null)
                {
                    // Modifiers must match exactly. Ctrl+Shift matches no case, so the selection
                    // stays the same while the key is still marked handled below.
                    switch (Keyboard.Modifiers)
                    {
                        case ModifierKeys.Control:
                            // Change keyboard focus only 
                            Keyboard.Focus(relativeItem);
                            break;
                        case ModifierKeys.Shift:
                            // Select multiple items continuously
                            this.SelectMultipleItemsContinuously(relativeItem);
                            break;
                        case ModifierKeys.None:
                            // Reset selection as if the target item was clicked
                            this.SelectSingleItem(relativeItem);
                            break;
                    }

                    // Handle event
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Event raised when the left or right mouse button went down on a TreeViewItem
        /// </summary>
        private void OnTreeViewItemMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Reset
            this.ClickedItem = null;

            TreeViewItem item = FindParentTreeViewItem(e.OriginalSource);
            if (item != null)
            {
                // If multiple items selected and right mouse button pressed or no control modifier used, keep current selection
                if (this.SelectedItems?.Count > 1 && (e.ChangedButton == MouseButton.Right || Keyboard.Modifiers != ModifierKeys.Control))
                {
                    if (GetIsItemSelected(item))
                    {
                        // Still select on mouse up
                        this.ClickedItem = FindParentTreeViewItem(e.OriginalSource);
                        return;
                    }
                }

                switch (Keyboard.Modifiers)
                {
                    case ModifierKeys.Control:
                        this.ToggleSingleItem(item);
                        break;
                    case ModifierKeys.Shift:
                        this.SelectMultipleItemsContinuously(item);
                        break;
                    default:
                        // Reset selection as if the item was clicked
                        this.SelectSingleItem(item);
                        break;
                }
            }
            else if (!(e.OriginalSource is ScrollBar) && FindVisualAncestor<ScrollBar>(e.OriginalSource as DependencyObject) == null)
            {
                // Background clicked on TreeView
                this.DeselectAll();
            }
        }

        /// <summary>
        /// Event raised when the left or right mouse button went up on a TreeViewItem
        /// </summary>
        private void OnTreeViewItemMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Nothing pending?
            if (this.ClickedItem == null || e.ChangedButton != MouseButton.Left || Keyboard.Modifiers != ModifierKeys.None)
            {
                return;
            }

            TreeViewItem item = FindParentTreeViewItem(e.OriginalSource);

            // If the mouse cursor was still over ClickedItem 
            if (item == this.ClickedItem)
            {
                this.SelectSingleItem(item);
            }
        }
        #endregion

        #region Selection
        /// <summary>
        /// Selects all items between and including the <see cref="TreeViewItem"/> provided and the one specified by <see cref="AnchorItem"/> to work as an anchor.
        /// </summary>
        public void SelectMultipleItemsContinuously(TreeViewItem treeViewItem)
        {
            // Verify we have an anchor to start from ..
            if (this.AnchorItem != null)
            {
                // .. and select all in between
                if (this.AnchorItem == treeViewItem || !GetItems<TreeViewItem>(this.AssociatedObject, true).Contains(this.AnchorItem))
                {
                    // Shift toward the anchor itself collapses the range to that one item.
                    // An anchor hidden in a collapsed branch also starts over at the target.
                    this.SelectSingleItem(treeViewItem);
                }
                else
                {
                    bool isItemFound = false;

                    // Deselect previous items..
                    foreach (TreeViewItem item in this.DeselectAll())
                    {
                        // .. and start marking all items as selected after the start anchor ..
                        if (item == treeViewItem || item == this.AnchorItem)
                        {
                            // The flag flips on each endpoint, anchor or target, whichever comes
                            // first in visual order, so both endpoints and everything between are
                            // selected. E.g. with visible order A, B, C, D, anchor D and target B:
                            // B opens the range, C is inside it, D closes it, leaving B, C and D
                            // selected.
                            isItemFound = !isItemFound;

                            // Only select those of the same type, if required
                            if (this.IsSelectionTypeConstrained)
                            {
                                // The flip above runs before this check, so an endpoint of another
                                // type still opens or closes the range even though it stays
                                // unselected.
                                if (item?.DataContext?.GetType() != this.AnchorItem?.DataContext?.GetType())
                                    continue;
                            }

                            SetIsItemSelected(item, true);
                        }
                        else if (isItemFound)
                        {
                            // Only select those of the same type, if required
                            if (this.IsSelectionTypeConstrained)
                            {
                                if (item?.DataContext?.GetType() != this.AnchorItem?.DataContext?.GetType())
                                    continue;
                            }

                            SetIsItemSelected(item, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Selects all items (only) on the same tree level
        /// </summary>
        public void SelectSiblings(TreeViewItem treeViewItem)
        {
            // Move up in hierarchy: Match the nearest ItemsControl or fall back to the TreeView itself
            ItemsControl parentItem = FindVisualAncestor<ItemsControl>(treeViewItem) ?? this.AssociatedObject;

            if (parentItem != null)
            {
                // Do not search recursively:
                // Just iterate topmost level, not deeper in the tree.
                IList<TreeViewItem> items = GetItems<TreeViewItem>(parentItem, false);

                foreach (TreeViewItem item in items)
                {
                    // Only select those of the same type, if required
                    if (this.IsSelectionTypeConstrained)
                    {
                        // With no anchor the comparison is against null, so while the constraint
                        // is on only items without a DataContext pass.
                        if (item?.DataContext?.GetType() != this.AnchorItem?.DataContext?.GetType())
                            continue;
                    }

                    SetIsItemSelected(item, true);
                }
            }
        }

        /// <summary>
        /// Deselects all items and selects the single provided one only.
        /// </summary>
        public void SelectSingleItem(TreeViewItem treeViewItem)
        {
            // Clearing must come before selecting, otherwise the new item would be cleared with
            // the rest. Items hidden in collapsed branches are cleared as well.
            this.DeselectAll();
            DeselectAllGenerated(this.AssociatedObject);

            SetIsItemSelected(treeViewItem, true);

            // Set new anchor
            this.AnchorItem = treeViewItem;
        }

        /// <summary>
        /// Toggles between selected and unselected for just the specified <see cref="TreeViewItem"/>
        /// </summary>
        public void ToggleSingleItem(TreeViewItem treeViewItem)
        {
            // Only handle selections of the same type, if required
            if (this.AnchorItem != null &&
                this.IsSelectionTypeConstrained &&
                treeViewItem?.DataContext?.GetType() != this.AnchorItem?.DataContext?.GetType())
            {
                // Items whose data type differs from the anchor's are ignored; without an anchor
                // any item may be toggled.
                return;
            }

            SetIsItemSelected(treeViewItem, !GetIsItemSelected(treeViewItem));

            // Does the current anchor exist...
            if (this.AnchorItem == null)
            {
                // .... is the target item selected? Then mark as anchor
                if (GetIsItemSelected(treeViewItem))
                {
                    this.AnchorItem = treeViewItem;
                }
            }

            // ..or is everything deselected?
            else if (this.SelectedItems?.Count == 0)
            {
                // The anchor is cleared once the list empties; a null list compares false here and
                // keeps the anchor.
                this.AnchorItem = null;
            }
        }

        /// <summary>
        /// Deselects all currently selected items
        /// </summary>
        private IEnumerable<TreeViewItem> DeselectAll()
        {
            IList<TreeViewItem> items = GetItems<TreeViewItem>(this.AssociatedObject, true);

            foreach (TreeViewItem item in items)
            {
                SetIsItemSelected(item, false);
            }

            return items;
        }

        /// <summary>
        /// Deselects all generated items, including those in collapsed branches
        /// </summary>
        private static void DeselectAllGenerated(ItemsControl parentItem)
        {
            for (int i = 0; i < parentItem.Items.Count; i++)
            {
                if (parentItem.ItemContainerGenerator.ContainerFromIndex(i) is TreeViewItem item)
                {
                    SetIsItemSelected(item, false);
                    DeselectAllGenerated(item);
                }
            }
        }

        /// <summary>
        /// Queries the visual tree upwards searching for an <see cref="TreeViewItem"/> parent
        /// </summary>
        public static TreeViewItem FindParentTreeViewItem(object eventSource)
        {
            return FindVisualAncestor<TreeViewItem>(eventSource as DependencyObject);
        }
        #endregion

        /// <summary>
        /// Collects all <paramref name="parentItem"/>'s child items of the specified type.
        /// </summary>
        /// <remarks>May include child items nested into other child items, depending on the specified flag.</remarks>
        /// <typeparam name="T">Type or base type of the child items</typeparam>
        /// <param name="parentItem">Direct parent of all items to collect</param>
        /// <param name="recursively">True to traverse child items and factor them into the result, too - and their parents' and so forth.
        /// False to only include items on the topmost tree level.</param>
        private static IList<T> GetItems<T>(ItemsControl parentItem, bool recursively)
            where T : ItemsControl
        {
            if (parentItem == null)
                throw new ArgumentNullException(nameof(parentItem));

            List<T> items = new List<T>();

            for (int i = 0; i < parentItem.Items.Count; i++)
            {
                // Containers that are not generated yet, such as children of never-expanded items,
                // come back null and are skipped, so the result holds only realized containers.
                if (!(parentItem.ItemContainerGenerator.ContainerFromIndex(i) is T item))
                    continue;

                items.Add(item);

                // Are we required to traverse childs?
                if (recursively && (item as TreeViewItem)?.IsExpanded == true)
                {
                    items.AddRange(GetItems<T>(item, recursively));
                }
            }

            return items;
        }

        /// <summary>
        /// Gets a <see cref="TreeViewItem"/> relative to an other one in the hierarchy
        /// </summary>
        private T GetRelativeItem<T>(T item, int relativePosition)
            where T : ItemsControl
        {
            if (item == null)
                throw new ArgumentNullException(nameof(item));

            IList<T> items = GetItems<T>(this.AssociatedObject, true);
            int currentIndex = items.IndexOf(item);

            if (currentIndex >= 0)
            {
                // Index arithmetic over that visible order: in R, a, b, moving -1 from a gives R.
                // Moving past either end, or starting from an item hidden in a collapsed branch,
                // gives null.
                int targetIndex = currentIndex + relativePosition;

                if (targetIndex >= 0 && targetIndex < items.Count)
                {
                    return items[targetIndex];
                }
            }

            return null;
        }

        /// <summary>
        /// Gets a <see cref="TreeViewItem"/> relative to another <c>TreeViewItem</c> in the hierarchy
        /// </summary>
        private TreeViewItem GetRelativeItem(TreeViewItem item, FocusNavigationDirection direction)
        {
            TreeViewItem relativeItem;
            switch (direction)
            {
                // Special case: Handle expanding/collapsing of items
                case FocusNavigationDirection.Previous:
                    if (item.HasItems && item.IsExpanded)
                    {
                        // Collapse item...
                        item.IsExpanded = false;

                        // ... and eat input event
                        return item;
                    }
                    else
                    {
                        // For a collapsed or leafless item, Left moves to the parent item;
                        // top-level items have none and get null.
                        relativeItem = FindVisualAncestor<TreeViewItem>(item);
                    }
                    break;
                case FocusNavigationDirection.Down:
                    relativeItem = this.GetRelativeItem(item, 1);
                    break;
                case FocusNavigationDirection.Up:
                    relativeItem = this.GetRelativeItem(item, -1);
                    break;

                // Special case: Handle expanding/collapsing of items
                case FocusNavigationDirection.Next:
                    // Right on a collapsed item only expands it. On an expanded item it moves to
                    // the first child, and on a leaf the result is null.
                    if (item.HasItems && !item.IsExpanded)
                    {
                        // Expand item...
                        item.IsExpanded = true;

                        // In this specific case keep focus, don't jump to child item
                        return item;
                    }
                    else
                    {
                        // Optionally jump to first child item, may be null if ex- or collapsed
                        relativeItem = GetItems<TreeViewItem>(item, false).FirstOrDefault();
                    }
                    break;

                // Previous and Next stand for parent and child here, not for sibling order.
                default:
                    // Just currently not needed so not implemented
                    relativeItem = null;
                    break;
            }
            return relativeItem;
        }
        #endregion
    }
}
