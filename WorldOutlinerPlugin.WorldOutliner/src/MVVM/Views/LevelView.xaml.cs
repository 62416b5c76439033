using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using BelraLor;
using BelraLor.Helpers;
using UiLibrary.MVVM.Controls;
using WorldOutlinerPlugin.AlnoTixDataModel;
using WorldOutlinerPlugin.WorldOutliner.Commands;
using WorldOutlinerPlugin.WorldOutliner.MVVM.Controls;
using WorldOutlinerPlugin.WorldOutliner.MVVM.ViewModels;
using BelraLor.Attributes;

namespace WorldOutlinerPlugin.WorldOutliner.MVVM.Views
{
    public partial class LevelView
    {
        #region Fields

        /// <summary>
        /// Drag starts only after the pointer moves more than this many units on either axis from
        /// the recorded press, e.g. from (10,10) to (13,10).
        /// </summary>
        private const double draggingThreshold = 2.0;
        private InPlaceTextEditor activeTextEditor;
        /// <summary>
        /// (0,0) means no position is recorded, so the mouse-move check will not start a drag from
        /// a press exactly at the tree's origin.
        /// </summary>
        private Point lastMouseDown;
        private List<EntityViewModel> draggedItems;
        private EntityViewModel target;
        /// <summary>
        /// Grows by 20 on each DragOver inside an edge band, capped at 5000, and is reset to 0 only
        /// after a completed move.
        /// </summary>
        private double scrollSpeed;

        #endregion

        /// <summary>
        /// Yields null when DataContext is null, which every caller handles with the
        /// null-conditional operator.
        /// </summary>
        public LevelViewModel Level => (LevelViewModel) DataContext;

        #region Construction

        public LevelView()
        {
            InitializeComponent();
        }

        #endregion

        #region InputBindings

        // ReSharper disable once RedundantOverriddenMember
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Delete only deletes entities when no rename is active, so inside the rename box the
            // key edits text instead.
            if (e.Key == Key.Delete &&
                !(activeTextEditor?.IsInEditMode ?? false))
            {
                // Cancel any pending delayed edit so it does not open on an entity that is about
                // to be removed.
                activeTextEditor?.CancelSetInEditMode();
                Level?.DeleteSelection();
                e.Handled = true;
            }
            else if(e.Key == Key.F2 &&
                    (Level?.CanRenameLayer ?? false) &&
                    !(activeTextEditor?.IsInEditMode ?? false) &&
                    DoRename())
            {
                e.Handled = true;
            }
            else
            {
                // if I don't call the base implementation here, hotkeys aren't ignored 
                // when typing in a text box (including the search box) 
                base.OnKeyDown(e);
            }
        }

        // ReSharper disable once RedundantOverriddenMember
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            // Only left presses are handled, and only while no element has captured the mouse.
            if(!IsMouseCaptured &&
               e.ChangedButton == MouseButton.Left)
            {
                var hitTestResult = VisualTreeHelper.HitTest(this, e.GetPosition(this));
                var textEditor = hitTestResult?.VisualHit.GetCurrentOrParentOfType<InPlaceTextEditor>();
                var container = hitTestResult?.VisualHit.GetCurrentOrParentOfType<TreeViewItem>();

                var hasCtrl = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
                if(!hasCtrl)
                {
                    // activate text editor
                    if(!(activeTextEditor?.IsInEditMode ?? false))
                    {
                        // entering edit mode starts with a short delay
                        // look for a multiselect-style delay here and cancel 
                        // edit mode if the same text editor was previously set in 
                        // edit mode and the mouse is pressed down on it another time
                        if(textEditor != null &&
                           container != null &&
                           MultiSelectTreeView.GetIsItemSelected(container))
                        {
                            // Only one editor may be armed at a time, so any pending edit on
                            // another editor is cancelled first.
                            activeTextEditor?.CancelSetInEditMode();
                            activeTextEditor = textEditor;
                            textEditor.SetInEditModeWithDelay();
                        }
                    }

                    // focus entity
                    if(!(activeTextEditor?.IsInEditMode ?? false) &&
                       e.ClickCount > 1)
                    {
                        // The first click of a double click armed a delayed edit; cancel it so the
                        // double click focuses instead of renaming.
                        activeTextEditor?.CancelSetInEditMode();
                        ((container?.DataContext as EntityViewModel)?.Item as GameEntity)?.ReferencedEntity
                            ?.Focus();
                    }
                }
                else
                {
                    // workaround for multi-select not working properly while in edit mode during ctrl+clicks
                    if(textEditor != null &&
                       activeTextEditor != null &&
                       textEditor.Equals(activeTextEditor) &&
                       container != null &&
                       MultiSelectTreeView.GetIsItemSelected(container))
                    {
                        // Swallowing this ctrl+click keeps the tree from processing it while the
                        // active editor's item is selected.
                        e.Handled = true;
                    }
                }
            }
            // base implementation must be called at the end here
            // otherwise, ctrl+clicks can sometimes deselect items under certain circumstances
            base.OnPreviewMouseDown(e);
        }

        private void MenuItem_OnRenameClick(object sender, RoutedEventArgs e)
        {
            DoRename();
        }

        private bool DoRename()
        {
            // Only the first selected item that isn't collapsed is renamed; returning false lets
            // F2 fall through to the base handler.
            var firstTreeViewItem = LevelTreeView.SelectedItemsNoCollapsed?.FirstOrDefault();
            var selectedInPlaceTextEditor =
                firstTreeViewItem?.GetChildOfType<InPlaceTextEditor>();
            if(selectedInPlaceTextEditor != null &&
               MultiSelectTreeView.GetIsItemSelected(firstTreeViewItem))
            {
                activeTextEditor = selectedInPlaceTextEditor;
                selectedInPlaceTextEditor.SetInEditModeWithDelay();
                return true;
            }
            return false;
        }

        private void InPlaceTextEditor_OnEditingCompleted(object sender, EventArgs e)
        {
            // Events from editors other than the armed one are ignored.
            if(activeTextEditor?.Equals(sender) ?? false)
            {
                var entityViewModel = activeTextEditor
                    .GetParentOfType<TreeViewItem>()?.DataContext as EntityViewModel;
                var newName = activeTextEditor.Text;

                if(entityViewModel != null)
                {
                    // safety check to load name if it is missing
                    if(string.IsNullOrEmpty(entityViewModel.Name))
                    {
                        entityViewModel.SyncToModel();
                    }

                    // safety check to reset name if requested new name is empty
                    if(string.IsNullOrEmpty(newName))
                    {
                        // An empty name is never committed; the editor shows the model name again
                        // and no command is issued.
                        activeTextEditor.Text = entityViewModel.Name;
                    }

                    if(!string.IsNullOrEmpty(newName) &&
                       entityViewModel.Item.Name != newName)
                    {
                        // The rename goes through the document's command stack, and only when the
                        // name actually differs, so unchanged names add no command.
                        Level?.LevelDoc.Commands.Do(
                            new ChangeEntityNameCommand(entityViewModel.Item, newName));
                    }
                }

                // Cleared on every completion so the next press can arm a new editor.
                activeTextEditor = null;
            }
        }

        private void InPlaceTextEditor_OnEditingCancelled(object sender, EventArgs e)
        {
            if(activeTextEditor?.Equals(sender) ?? false)
            {
                var entityViewModel = activeTextEditor
                    .GetParentOfType<TreeViewItem>()?.DataContext as EntityViewModel;
                var newName = activeTextEditor.Text;

                // re-sync name property of view model on cancel
                // as there might have been changes, which were 
                // now overridden by using the old value
                if(entityViewModel != null)
                {
                    // Reload the model name before comparing, so the editor ends up showing the
                    // stored name.
                    entityViewModel.SyncToModel();

                    // safety check to reset name if requested new name is empty
                    if(string.IsNullOrEmpty(newName) ||
                           entityViewModel.Name != activeTextEditor.Text)
                    {
                        activeTextEditor.Text = entityViewModel.Name;
                    }
                }

                activeTextEditor = null;
            }
        }

        #endregion

        #region Events

        private void LevelView_OnDragOver(object sender, DragEventArgs e)
        {
            // Stays None unless the hovered item passes the checks below, so the cursor refuses
            // invalid targets.
            e.Effects = DragDropEffects.None;

            var treeViewPosition = e.GetPosition(LevelTreeView);
            var scrollViewer = ((UIElement) e.OriginalSource)?.GetParentOfType<ScrollViewer>();

            // scroll up or down respectively when dragging near the top or the bottom of the TreeView
            if(scrollViewer != null)
            {
                // check whether mouse is within scroll area at top of list
                if(treeViewPosition.Y < 60)
                {
                    // Speed builds while the pointer stays in the 60-unit band: 20, 40, 60… so
                    // three DragOver events scroll 20, then 40, then 60 units.
                    scrollSpeed = MathHelper.Clamp(scrollSpeed + 20, 0, 5000);

                    scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - scrollSpeed);
                }
                // check whether mouse is within scroll area at bottom of list
                else if(treeViewPosition.Y > LevelTreeView.ActualHeight - 60)
                {
                    scrollSpeed = MathHelper.Clamp(scrollSpeed + 20, 0, 5000);

                    scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + scrollSpeed);
                }
            }

            // check whether drag exceeded delta threshold
            if(Math.Abs(treeViewPosition.X - lastMouseDown.X) > draggingThreshold ||
               Math.Abs(treeViewPosition.Y - lastMouseDown.Y) > draggingThreshold)
            {
                // if mouse is over an item of the TreeView,
                // the entity currently dragged is compatible with the targeted entity,
                // the targeted entity is not equal to one of the currently dragged entities
                // then change the drop effect to allow dropping here

                var targetedItem = ((UIElement) e.OriginalSource).GetParentOfType<TreeViewItem>();
                // draggedItems is filled by MouseMove before it starts DoDragDrop.
                if(targetedItem != null &&
                   draggedItems != null &&
                   draggedItems.Count > 0 &&
                   CheckDropTarget(draggedItems, targetedItem.DataContext as EntityViewModel))
                {
                    e.Effects |= DragDropEffects.Move;
                }
            }

            e.Handled = true;
        }

        private void LevelView_OnDrop(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;

            e.Handled = true;

            var targetedItem = ((UIElement) e.OriginalSource).GetParentOfType<TreeViewItem>();
            if(targetedItem != null &&
               draggedItems != null &&
               draggedItems.Count > 0)
            {
                // Drop only records the target; the move is done in MouseMove once DoDragDrop
                // returns.
                target = targetedItem.DataContext as EntityViewModel;
                e.Effects = DragDropEffects.Move;
            }
        }

        private void LevelView_OnMouseMove(object sender, MouseEventArgs e)
        {
            if(e.LeftButton == MouseButtonState.Pressed)
            {
                var treeViewPosition = e.GetPosition(LevelTreeView);
                // Needs a recorded press, movement past the threshold, and the pointer over a tree
                // item.
                if((!MathHelper.DoubleEqual(lastMouseDown.X, 0, 0.00001) ||
                    !MathHelper.DoubleEqual(lastMouseDown.Y, 0, 0.00001)) &&
                   (Math.Abs(treeViewPosition.X - lastMouseDown.X) > draggingThreshold ||
                    Math.Abs(treeViewPosition.Y - lastMouseDown.Y) > draggingThreshold) &&
                   ((FrameworkElement) e.OriginalSource)
                        .GetCurrentOrParentOfType<TreeViewItem>() != null)
                {
                    // Every selected entity in the level is dragged, not only the item under the
                    // pointer.
                    var sourceEntities = Level?.Descendants.Where(entity => entity.IsSelected).ToList();
                    if(sourceEntities != null &&
                       sourceEntities.Count > 0 &&
                       !(activeTextEditor?.IsInEditMode ?? false))
                    {
                        draggedItems = sourceEntities;
                        // DoDragDrop blocks until drop or cancel; the target set by Drop is
                        // checked again here before moving.
                        if(DragDrop.DoDragDrop(LevelTreeView, draggedItems, DragDropEffects.Move) ==
                           DragDropEffects.Move && target != null &&
                           CheckDropTarget(draggedItems, target))
                        {
                            Level.MoveEntities(draggedItems, target);

                            // reset all variables for next drag events
                            target = null;
                            draggedItems = null;
                            lastMouseDown = new Point(0.0, 0.0);
                            scrollSpeed = 0;
                            return;
                        }
                    }
                }
                
                // set last mouse position here 
                // we can't track initial focus as we can't pre-determine
                // whether drag and drop start happens from PreviewMouseDown or not
                lastMouseDown = treeViewPosition;
            }
        }

        /// <summary>
        /// False when the layer structure is hidden or the target is one of the dragged entities;
        /// otherwise true if the target or its parent can contain any of them.
        /// </summary>
        private bool CheckDropTarget(List<EntityViewModel> sourceEntities, EntityViewModel targetEntity)
        {
            if(!(Level?.IsLayerStructureVisible ?? false) ||
               (sourceEntities?.Contains(targetEntity) ?? false)) return false;

            return sourceEntities.Any(e => targetEntity.CanContain(e)) ||
                   sourceEntities.Any(e => targetEntity.Parent?.CanContain(e) ?? false);
        }

        #endregion
    }
}
