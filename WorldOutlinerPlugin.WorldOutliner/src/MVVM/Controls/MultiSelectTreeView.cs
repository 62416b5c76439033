/*
 * Extends the WPF TreeView so several items can be selected at once. Selection is stored as an
 * attached boolean on each generated TreeViewItem container rather than in the TreeView's single
 * SelectedItem. Mouse and keyboard overrides turn clicks, Ctrl/Shift modifiers and Up/Down keys
 * into calls on private selection helpers. Those helpers read the current selection by walking the
 * generated containers in visual order, set the attached flag, and then execute the bindable
 * SelectionChangedCommand with the new and previous or removed items. Changing StartVisibleItem,
 * when the data context is a LevelViewModel with tracking on, expands and scrolls the tree down to
 * that entity, using reflection on non-public WPF panel members to realize virtualized containers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Reflection;
using BelraLor;

namespace WorldOutlinerPlugin.WorldOutliner.MVVM.Controls
{
    public sealed class MultiSelectTreeView : TreeView
    {
        #region fields

        /// <summary>
        /// Attached flag read and written on TreeViewItem containers; it is the only record of
        /// selection, so an item whose container has not been generated cannot be counted as
        /// selected.
        /// </summary>
        public static readonly DependencyProperty IsItemSelectedProperty = DependencyProperty.RegisterAttached(
            "IsItemSelected", typeof(bool), typeof(MultiSelectTreeView));

        /// <summary>
        /// Optional command executed after every selection change made by the helpers below; when
        /// it is null the selection still changes but nothing is notified.
        /// </summary>
        public static readonly DependencyProperty SelectionChangedCommandProperty =
            DependencyProperty.Register("SelectionChangedCommand", typeof(ICommand), typeof(MultiSelectTreeView),
                new PropertyMetadata(null));

        /// <summary>
        /// Setting this triggers OnStartVisibleItemChanged, which walks the tree to the entity
        /// given as the new value.
        /// </summary>
        public static readonly DependencyProperty StartVisibleItemProperty =
            DependencyProperty.Register("StartVisibleItem", typeof(object),
                typeof(MultiSelectTreeView), new PropertyMetadata(null, OnStartVisibleItemChanged));

        /// <summary>
        /// Non-public WPF members are resolved once by name and used through GetItemsHost,
        /// CallEnsureGenerator and BringIndexIntoView to force container generation under
        /// virtualization.
        /// </summary>
        private static readonly PropertyInfo ItemsHostPropertyInfo =
            typeof(ItemsControl).GetProperty("ItemsHost", BindingFlags.NonPublic | BindingFlags.Instance);

        private static readonly MethodInfo EnsureGeneratorMethodInfo =
            typeof(Panel).GetMethod("EnsureGenerator", BindingFlags.NonPublic | BindingFlags.Instance);

        private static readonly MethodInfo BringIndexIntoViewMethodInfo =
            typeof(VirtualizingPanel).GetMethod("BringIndexIntoView", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>
        /// Direction of the current Shift+Arrow run, used by OnPreviewKeyDown to decide whether the
        /// next Shift+Arrow extends the contiguous range or shrinks it from the opposite end.
        /// </summary>
        internal enum MovingDirection
        {
            NoneDirection,
            BackwardDirection,
            ForwardDirection
        };

        #endregion

        #region Properties

        public static void SetIsItemSelected(UIElement element, bool value)
        {
            element.SetValue(IsItemSelectedProperty, value);
        }

        public static bool GetIsItemSelected(UIElement element)
        {
            return (bool) element.GetValue(IsItemSelectedProperty);
        }

        private static bool IsCtrlPressed => Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);

        private static bool IsShiftPressed => Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);

        public ICommand SelectionChangedCommand
        {
            get => (ICommand) GetValue(SelectionChangedCommandProperty);
            set => SetValue(SelectionChangedCommandProperty, value);
        }

        public object StartVisibleItem
        {
            get => GetValue(StartVisibleItemProperty);
            set => SetValue(StartVisibleItemProperty, value);
        }

        /// <summary>
        /// Includes items under collapsed parents, as long as their containers exist, in
        /// depth-first order.
        /// </summary>
        public List<TreeViewItem> SelectedItems
        {
            get
            {
                var items = GetTreeViewItems(this);
                return items.Where(GetIsItemSelected).ToList();
            }
        }

        /// <summary>
        /// Only items reachable through expanded parents, in top-to-bottom visual order; selected
        /// items hidden under a collapsed node are left out.
        /// </summary>
        public List<TreeViewItem> SelectedItemsNoCollapsed
        {
            get
            {
                var items = GetTreeViewItems(this, false);
                return items.Where(GetIsItemSelected).ToList();
            }
        }

        /// <summary>
        /// Returns the run of selected visible items that are adjacent to the bottom-most selected
        /// one. For example, with selected visible indexes 2, 3, 4 and 7 the result is just item 7;
        /// with 2, 3 and 4 it is all three.
        /// </summary>
        public List<TreeViewItem> SelectedItemsNoCollapsedInRange
        {
            get
            {
                var items = GetTreeViewItems(this, false);
                var selectedItemsNoCollapsed = SelectedItemsNoCollapsed;
                var selectedItemsNoCollapsedInRange = new List<TreeViewItem>();

                if (selectedItemsNoCollapsed.Count > 0)
                {
                    selectedItemsNoCollapsedInRange.Add(selectedItemsNoCollapsed.Last());
                    // Walks upward from the last selected item and stops at the first gap of more
                    // than one row; this works because SelectedItemsNoCollapsed keeps visual
                    // order.
                    var itemIndex = items.IndexOf(selectedItemsNoCollapsed.Last());

                    for (var index = selectedItemsNoCollapsed.Count - 2; index >= 0; index--)
                    {
                        var i = items.IndexOf(selectedItemsNoCollapsed[index]);
                        if (itemIndex - i > 1) break;
                        selectedItemsNoCollapsedInRange.Insert(0, selectedItemsNoCollapsed[index]);
                        itemIndex = i;
                    }
                }

                return selectedItemsNoCollapsedInRange;
            }
        }

        /// <summary>
        /// Persists between key presses; it is reset only when the range shrinks back to one item
        /// on the next Shift+Arrow.
        /// </summary>
        private MovingDirection movingDirection = MovingDirection.NoneDirection;
        /// <summary>
        /// Set on mouse down when a plain click lands on an already selected item, so the group
        /// stays selected for a possible drag; OnMouseUp then decides whether to reduce the
        /// selection to it.
        /// </summary>
        private TreeViewItem keepSelectedItem;

        #endregion

        #region Mouse handling

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);

            // ignore everything but left mouse button
            if (e.ChangedButton != MouseButton.Left) return;

            // ignore expander selection
            var image = ((FrameworkElement) e.OriginalSource).GetCurrentOrParentOfType<Image>();
            // Clicks on these named toggles and the expander must not alter selection, so the
            // handler returns before any item lookup.
            if (image?.Name == "ActiveToggle") return;
            var toggle = ((FrameworkElement) e.OriginalSource).GetCurrentOrParentOfType<System.Windows.Controls.Primitives.ToggleButton>();
            if (toggle != null)
            {
                if (toggle.Name == "Expander" || toggle.Name == "HiddenInSceneToggle" || toggle.Name == "LockedToggle")
                {
                    return;
                }
            }

            // get the element that was selected
            var item = ((FrameworkElement) e.OriginalSource).GetCurrentOrParentOfType<TreeViewItem>();
            // Clicks outside any TreeViewItem (empty space, scrollbars) leave the selection
            // untouched.
            if (item == null) return;

            // in case we want to click on selected items without deselecting the others
            if (!IsShiftPressed && !IsCtrlPressed)
            {
                // A plain click on a selected item defers the change to mouse up; a click on an
                // unselected item replaces the whole selection immediately.
                if (GetIsItemSelected(item))
                    keepSelectedItem = item;
                else
                    SelectItem(item);
            }

            // Ctrl toggles the clicked item alone and leaves the rest of the selection as it is.
            if (IsCtrlPressed)
            {
                // CTRL + mouse button is used for adding/removing items from the selection
                if (GetIsItemSelected(item))
                    RemoveItemFromSelection(item);
                else
                    AddItemToSelection(item);
            }
            else if (IsShiftPressed)
            {
                // SHIFT + mouse button adds all elements from the first selected one to the clicked one
                var items = GetTreeViewItemRange(SelectedItemsNoCollapsed, item);
                // The range starts from the bottom-most selected visible item, not the top-most;
                // with items 3 and 8 selected, Shift-clicking 5 adds 5, 6 and 7. With nothing
                // selected, the range is empty and nothing is added.
                AddItemsToSelection(items);
            }
         }

        /// <summary>
        /// Left button: completes the deferred plain click from OnPreviewMouseDown. Right button:
        /// makes sure the item under the cursor is selected before base handling runs.
        /// </summary>
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left && keepSelectedItem != null)
            {
                // The selection is reduced only when the button is released over the same item
                // that was pressed, so a press that turns into a drag elsewhere keeps the group.
                if (!IsShiftPressed && !IsCtrlPressed &&
                    keepSelectedItem == ((FrameworkElement) e.OriginalSource).GetCurrentOrParentOfType<TreeViewItem>())
                    UnselectAllExceptItem(keepSelectedItem);
                // Cleared in every left-button case so a stale item cannot affect a later click.
                keepSelectedItem = null;
            }

            if (e.ChangedButton == MouseButton.Right)
            {
                // An item that is already part of a multi-selection keeps the whole group on right
                // click; only an unselected item replaces the selection.
                var item = ((FrameworkElement) e.OriginalSource).GetParentOfType<TreeViewItem>();
                if (item != null && !GetIsItemSelected(item))
                {
                    SelectItem(item);
                }
            }

            base.OnMouseUp(e);
        }

        #endregion

        #region Key handling

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // With Ctrl held, every key, arrows included, goes to the base TreeView unchanged.
            if (IsCtrlPressed)
            {
                base.OnPreviewKeyDown(e);
                return;
            }

            switch (e.Key)
            {
                case Key.Up:
                    if (IsShiftPressed)
                    {
                        // When the range is down to one item, the direction is reset from the key
                        // pressed. Shift+Up, Shift+Up then Shift+Down on item 5 gives 4–5, then
                        // 3–5, then 4–5, because the Down press runs while the direction is
                        // backward and trims the top instead.
                        if (SelectedItemsNoCollapsedInRange.Count == 1)
                            movingDirection = MovingDirection.BackwardDirection;

                        if (movingDirection == MovingDirection.BackwardDirection)
                            AddPrevItemToSelection();
                        else
                            RemoveLastItemFromSelection();
                    }
                    else
                        SelectPrevItem();

                    // Marking the key handled stops the base TreeView from also moving its own
                    // focus and selection.
                    e.Handled = true;
                    break;
                case Key.Down:
                    if (IsShiftPressed)
                    {
                        // Mirror of the Up case: a single-item range starts a forward run, and
                        // Shift+Up during that run trims the bottom of the range.
                        if (SelectedItemsNoCollapsedInRange.Count == 1)
                            movingDirection = MovingDirection.ForwardDirection;

                        if (movingDirection == MovingDirection.ForwardDirection)
                            AddNextItemToSelection();
                        else
                            RemoveFirstItemFromSelection();
                    }
                    else
                        SelectNextItem();

                    e.Handled = true;
                    break;
                default:
                    base.OnPreviewKeyDown(e);
                    break;
            }
        }

        #endregion

        #region Select methods

        /// <summary>
        ///     Selects the passed in item and deselects all other selected items in the tree
        /// </summary>
        private void SelectItem(TreeViewItem item)
        {
            // Captured before any flag is cleared, so the command receives the selection as it was
            // before the click.
            var prevSelection = SelectedItems;

            // ToList materializes the items first, so flags are not changed while the traversal is
            // still being enumerated.
            SelectedItems
                .Where(e => e != item)
                .ToList()
                .ForEach(e => SetIsItemSelected(e, false));

            // Focus moves only when the item becomes newly selected, but the command runs even
            // when the item was already selected.
            if (!GetIsItemSelected(item))
            {
                SetIsItemSelected(item, true);
                item.Focus();
            }

            // call SelectionChanged ICommand
            SelectionChangedCommand?.Execute(new MultiSelectTreeViewSelectionArgs(this,
                new List<TreeViewItem> {item}, prevSelection, true));
        }

        /// <summary>
        ///     Unselect all but the passed in item in the tree. Used on preview mouse button up
        ///     to detect if a group of elements is selected and the user wants to only select one.
        ///     Note: it's important that this method is only called on mouse up because on mouse down
        ///     it would unselect all other items even before the user wants to drag and drop them.
        /// </summary>
        private void UnselectAllExceptItem(TreeViewItem item)
        {
            if (GetIsItemSelected(item))
            {
                var prevSelection = SelectedItems;

                SelectedItems
                    .Where(e => e != item)
                    .ToList()
                    .ForEach(e => SetIsItemSelected(e, false));

                // Focus is moved even though the item's flag does not change, so keyboard
                // navigation continues from the clicked item.
                item.Focus();

                // call SelectionChanged ICommand
                SelectionChangedCommand?.Execute(new MultiSelectTreeViewSelectionArgs(this,
                    new List<TreeViewItem> {item}, prevSelection, true));
            }
        }

        private void AddItemToSelection(TreeViewItem item)
        {
            if (!GetIsItemSelected(item))
            {
                SetIsItemSelected(item, true);
                item.Focus();

                // call SelectionChanged ICommand
                SelectionChangedCommand?.Execute(new MultiSelectTreeViewSelectionArgs(this,
                    new List<TreeViewItem> {item}, new List<TreeViewItem>(), false));
            }
        }

        private void RemoveItemFromSelection(TreeViewItem item)
        {
            if (GetIsItemSelected(item))
            {
                // The command afterwards receives the remaining selection and the removed item as
                // a one-element list.
                SetIsItemSelected(item, false);

                // activate last selected item to see where the focus should remain
                if (item.IsFocused)
                    SelectedItemsNoCollapsed.LastOrDefault()?.Focus();

                // call SelectionChanged ICommand
                SelectionChangedCommand?.Execute(new MultiSelectTreeViewSelectionArgs(this,
                    SelectedItems, new List<TreeViewItem>{item}, false));
            }
        }

        private void AddItemsToSelection(List<TreeViewItem> items)
        {
            // Already selected items are filtered out, so if every item was already selected no
            // command runs.
            var unselectedItems = items.Where(item => !GetIsItemSelected(item)).ToList();

            if (unselectedItems.Count > 0)
            {
                unselectedItems.ForEach(item => SetIsItemSelected(item, true));
                SelectedItemsNoCollapsed.LastOrDefault()?.Focus();

                // call SelectionChanged ICommand
                SelectionChangedCommand?.Execute(new MultiSelectTreeViewSelectionArgs(this,
                    SelectedItems, new List<TreeViewItem>(), false));
            }
        }

        /// <summary>
        /// Moves a single selection up by one row: all visible selected items are cleared and the
        /// row above the top-most one is selected. Nothing happens when the top-most selected item
        /// is already the first visible row.
        /// </summary>
        private void SelectPrevItem()
        {
            var visibleItems = GetTreeViewItems(this, false);
            var focusedItems = SelectedItemsNoCollapsed;

            if ((visibleItems?.Count > 0) && (focusedItems?.Count > 0))
            {
                var firstItemIndex = focusedItems.Min(item => visibleItems.IndexOf(item));

                if (firstItemIndex > 0 && firstItemIndex < visibleItems.Count)
                {
                    // Only visible selected items are cleared here; items selected under collapsed
                    // parents keep their flag.
                    focusedItems.ForEach(item => SetIsItemSelected(item, false));
                    SetIsItemSelected(visibleItems[firstItemIndex - 1], true);
                    visibleItems[firstItemIndex - 1].Focus();

                    // call SelectionChanged ICommand
                    SelectionChangedCommand?.Execute(new MultiSelectTreeViewSelectionArgs(this,
                        SelectedItems, focusedItems, true));
                }
            }
        }

        /// <summary>
        /// Mirror of SelectPrevItem: the row below the bottom-most visible selected item becomes
        /// the only visible selection, and nothing happens at the last row.
        /// </summary>
        private void SelectNextItem()
        {
            var visibleItems = GetTreeViewItems(this, false);
            var focusedItems = SelectedItemsNoCollapsed;

            if ((visibleItems?.Count > 0) && (focusedItems?.Count > 0))
            {
                var lastItemIndex = focusedItems.Max(item => visibleItems.IndexOf(item));

                if (lastItemIndex >= 0 && lastItemIndex < visibleItems.Count - 1)
                {
                    focusedItems.ForEach(item => SetIsItemSelected(item, false));
                    SetIsItemSelected(visibleItems[lastItemIndex + 1], true);
                    visibleItems[lastItemIndex + 1].Focus();

                    // call SelectionChanged ICommand
                    SelectionChangedCommand?.Execute(new MultiSelectTreeViewSelectionArgs(this,
                        SelectedItems, focusedItems, true));
                }
            }
        }

        /// <summary>
        /// Grows the contiguous range upward by one row. Selected items outside that range are
        /// cleared first; with visible selection 2, 3, 4 and 7, Shift+Up leaves 6 and 7 selected.
        /// </summary>
        private void AddPrevItemToSelection()
        {
            var visibleItems = GetTreeViewItems(this, false);
            var selectedItemsInRange = SelectedItemsNoCollapsedInRange;

            if (visibleItems?.Count > 0)
            {
                if (selectedItemsInRange?.Count > 0)
                {
                    var unselectedItems = SelectedItemsNoCollapsed.Where(item => !selectedItemsInRange.Contains(item)).ToList();
                    var firstItemIndex = selectedItemsInRange.Min(item => visibleItems.IndexOf(item));

                    // Index 0 means the range already starts at the top row, so neither the stray
                    // items nor the range change.
                    if (firstItemIndex > 0 && firstItemIndex < visibleItems.Count)
                    {
                        unselectedItems.ForEach(item => SetIsItemSelected(item, false));
                        SetIsItemSelected(visibleItems[firstItemIndex - 1], true);
                        visibleItems[firstItemIndex - 1].Focus();

                        // call SelectionChanged ICommand
                        SelectionChangedCommand?.Execute(new MultiSelectTreeViewSelectionArgs(this,
                            SelectedItems, unselectedItems, false));
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of AddPrevItemToSelection: stray selected items are cleared and the row below the
        /// range's bottom is added, unless the range already ends at the last row.
        /// </summary>
        private void AddNextItemToSelection()
        {
            var visibleItems = GetTreeViewItems(this, false);
            var selectedItemsInRange = SelectedItemsNoCollapsedInRange;

            if (visibleItems?.Count > 0)
            {
                if (selectedItemsInRange?.Count > 0)
                {
                    var unselectedItems = SelectedItemsNoCollapsed.Where(item => !selectedItemsInRange.Contains(item)).ToList();
                    var lastItemIndex = selectedItemsInRange.Max(item => visibleItems.IndexOf(item));

                    if (lastItemIndex >= 0 && lastItemIndex < visibleItems.Count - 1)
                    {
                        unselectedItems.ForEach(item => SetIsItemSelected(item, false));
                        SetIsItemSelected(visibleItems[lastItemIndex + 1], true);
                        visibleItems[lastItemIndex + 1].Focus();

                        // call SelectionChanged ICommand
                        SelectionChangedCommand?.Execute(new MultiSelectTreeViewSelectionArgs(this,
                            SelectedItems, unselectedItems, false));
                    }
                }
            }
        }

        /// <summary>
        /// Shrinks the range from the top: the range's top-most row and all stray selected items
        /// are cleared. With range 5–7 the result is 6–7, and focus goes to the new first visible
        /// selected item.
        /// </summary>
        private void RemoveFirstItemFromSelection()
        {
            var visibleItems = GetTreeViewItems(this, false);
            var selectedItemsInRange = SelectedItemsNoCollapsedInRange;

            if (visibleItems?.Count > 0)
            {
                if (selectedItemsInRange?.Count > 0)
                {
                    var unselectedItems = SelectedItemsNoCollapsed.Where(item => !selectedItemsInRange.Contains(item)).ToList();
                    var firstItemIndex = selectedItemsInRange.Min(item => visibleItems.IndexOf(item));

                    // Unlike the adding helpers, index 0 is allowed, because removing the first
                    // row needs no row above it.
                    if (firstItemIndex >= 0 && firstItemIndex < visibleItems.Count)
                    {
                        unselectedItems.Add(visibleItems[firstItemIndex]);
                        unselectedItems.ForEach(item => SetIsItemSelected(item, false));
                        SelectedItemsNoCollapsed.FirstOrDefault()?.Focus();

                        // call SelectionChanged ICommand
                        SelectionChangedCommand?.Execute(new MultiSelectTreeViewSelectionArgs(this,
                            SelectedItems, unselectedItems, false));
                    }
                }
            }
        }

        /// <summary>
        /// Shrinks the range from the bottom: the bottom-most row and all stray selected items are
        /// cleared, and focus goes to the new last visible selected item. A one-item range becomes
        /// empty here.
        /// </summary>
        private void RemoveLastItemFromSelection()
        {
            var visibleItems = GetTreeViewItems(this, false);
            var selectedItemsInRange = SelectedItemsNoCollapsedInRange;

            if (visibleItems?.Count > 0)
            {
                if (selectedItemsInRange?.Count > 0)
                {
                    var unselectedItems = SelectedItemsNoCollapsed.Where(item => !selectedItemsInRange.Contains(item)).ToList();
                    var lastItemIndex = selectedItemsInRange.Max(item => visibleItems.IndexOf(item));

                    if (lastItemIndex >= 0 && lastItemIndex < visibleItems.Count)
                    {
                        unselectedItems.Add(visibleItems[lastItemIndex]);
                        unselectedItems.ForEach(item => SetIsItemSelected(item, false));
                        SelectedItemsNoCollapsed.LastOrDefault()?.Focus();

                        // call SelectionChanged ICommand
                        SelectionChangedCommand?.Execute(new MultiSelectTreeViewSelectionArgs(this,
                            SelectedItems, unselectedItems, false));
                    }
                }
            }
        }

        #endregion

        #region Helper methods

        // traverse the visual tree (optionally the entire tree and not
        // only the currently visible items) in order to get all tree view items
        private static List<TreeViewItem> GetTreeViewItems(ItemsControl parentItem, bool includeCollapsedItems = true, List<TreeViewItem> itemList = null)
        {
            // One list is shared through the recursion so that results come out in depth-first
            // pre-order, which matches top-to-bottom display order for expanded branches.
            if (itemList == null) itemList = new List<TreeViewItem>();

            for (int i = 0; i < parentItem.Items.Count; i++)
            {
                // ContainerFromIndex returns null for items whose container is not generated, for
                // example under virtualization; such an item and its whole subtree are skipped.
                if (!(parentItem.ItemContainerGenerator.ContainerFromIndex(i) is TreeViewItem item))
                {
                    continue;
                }

                itemList.Add(item);
                // With includeCollapsedItems false, children of collapsed items are not visited,
                // which gives the visible rows only.
                if (includeCollapsedItems || item.IsExpanded)
                {
                    GetTreeViewItems(item, includeCollapsedItems, itemList);
                }
            }

            return itemList;
        }
        
        /// <summary>
        /// Expands and scrolls the tree down to the entity set as StartVisibleItem, and does
        /// nothing unless the data context is a LevelViewModel with TrackSelectedEntities on and
        /// the new entity is selected.
        /// </summary>
        private static void OnStartVisibleItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var parentItem = d as MultiSelectTreeView;
            var viewModel = parentItem?.DataContext as ViewModels.LevelViewModel;
            
            // When the TrackSelectedEntities option is set to disabled, it is not the responsibility of the WorldOutliner plugin to expand nodes and scroll to selected items.
            // That way, the user could expand a particular object's nodes while selecting another object, possibly preventing WO's performance from taking a hit.
            if (viewModel == null || viewModel.TrackSelectedEntities == false)
            {
                return;
            }
            
            var item = (ViewModels.EntityViewModel) e.NewValue;
            if (item == null || !item.IsSelected)
            {
                return;
            }

            var blockingItems = new Stack<ViewModels.EntityViewModel>();

            // Collects the entity and its ancestors up to, but not including, the level view
            // model. The stack pops them root-first, which is the order containers must be
            // resolved in.
            for (ViewModels.EntityViewModel aux = item; aux != null && aux != viewModel; aux = aux.Parent)
            {
                blockingItems.Push(aux);
            }

            ItemsControl currentItemsControl = parentItem;
            while (blockingItems.Count > 0)
            {
                var currentViewModel = blockingItems.Pop();
                // Once a level failed to give a container, nextItem was null, so the remaining
                // ancestors are popped without further lookup.
                if (currentItemsControl == null) continue;
                var nextItem = currentItemsControl.ItemContainerGenerator.ContainerFromItem(currentViewModel) as TreeViewItem;
                if (nextItem != null)
                {
                    nextItem.BringIntoView();
                    // A collapsed ancestor has no generated children, so it is expanded and laid
                    // out before the walk descends further.
                    if (!nextItem.IsExpanded && blockingItems.Count > 0)
                    {
                        // Only intermediate ancestors are expanded; the target entity itself keeps
                        // its expanded state.
                        nextItem.IsExpanded = true;
                        // UpdateLayout forces the newly expanded item to generate its child
                        // containers so the next pop can find them.
                        nextItem.UpdateLayout();
                    }
                }
                else
                {
                    // The container was not generated, which is likely under virtualization.
                    // Templates are applied so the items host exists before the reflective calls
                    // below.
                    currentItemsControl.ApplyTemplate();
                    var itemsPresenter =
                        (ItemsPresenter) currentItemsControl.Template.FindName("ItemsHost", currentItemsControl);
                    if (itemsPresenter != null)
                    {
                        itemsPresenter.ApplyTemplate();
                    }
                    else
                    {
                        currentItemsControl.UpdateLayout();
                    }

                    
                    // Only a VirtualizingPanel host is handled. EnsureGenerator prepares its
                    // generator and BringIndexIntoView realizes the container at the entity's
                    // index among its parent's items.
                    if (GetItemsHost(currentItemsControl) is VirtualizingPanel virtualizingPanel)
                    {
                        CallEnsureGenerator(virtualizingPanel);
                        
                        var parentIndex = currentViewModel.Parent.Items.IndexOf(currentViewModel);
                        // An entity not found among its parent's items has no index to scroll to,
                        // so this level is skipped.
                        if (parentIndex < 0)
                        {
                            continue;
                        }
                        
                        BringIndexIntoView(virtualizingPanel, currentViewModel.Parent.Items.IndexOf(currentViewModel));
                    }
                }

                // nextItem is null when the else branch ran, which ends descent for the remaining
                // levels.
                currentItemsControl = nextItem;
            }
        }

        private static Panel GetItemsHost(ItemsControl itemsControl)
        {
            // Reads the non-public ItemsHost property; the result is null when the control has no
            // host panel yet.
            return ItemsHostPropertyInfo.GetValue(itemsControl, null) as Panel;
        }

        private static void CallEnsureGenerator(Panel panel)
        {
            EnsureGeneratorMethodInfo.Invoke(panel, null);
        }

        /// <summary>
        /// Calls the non-public BringIndexIntoView, which scrolls the panel until the item at the
        /// given index gets a container.
        /// </summary>
        private static void BringIndexIntoView(VirtualizingPanel virtualizingPanel, int index)
        {
            BringIndexIntoViewMethodInfo.Invoke(virtualizingPanel, new object[] { index });
        }

        // get all items between and including the passed item and the start items found in startItems
        private List<TreeViewItem> GetTreeViewItemRange(List<TreeViewItem> startItems, TreeViewItem end)
        {
            var items = GetTreeViewItems(this, false);
            // The start items come from the visible list, so their indexes are valid; an empty
            // start list returns no items.
            var indexes = startItems.Select(item => items.IndexOf(item)).ToList();
            var endIndex = items.IndexOf(end);

            if (indexes.Count == 0 || endIndex == -1)
                return new List<TreeViewItem>();

            // Max picks the bottom-most selected row as the anchor. For anchor 8 and end 5,
            // GetRange(5, 4) gives rows 5 to 8.
            var startItemIndex = indexes.Max();
            List<TreeViewItem> treeViewItems;

            // The final branch covers anchor equals end, where GetRange takes exactly one row.
            if (startItemIndex > endIndex)
                treeViewItems = items.GetRange(endIndex, startItemIndex - endIndex + 1);
            else if (startItemIndex < endIndex)
                treeViewItems = items.GetRange(startItemIndex, endIndex - startItemIndex + 1);
            else
                treeViewItems = items.GetRange(endIndex, startItemIndex - endIndex + 1);

            // Already selected rows are dropped, so AddItemsToSelection receives only rows that
            // change.
            return treeViewItems.Where(item => !GetIsItemSelected(item)).ToList();
        }

        #endregion
    }
}
