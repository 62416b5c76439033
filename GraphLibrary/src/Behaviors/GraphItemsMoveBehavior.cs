/*
 * Drives a press-and-drag on graph items. The constructor decides the affected items from the
 * click, the current selection and the Ctrl key, and StartDragging records the start point. Each
 * move shifts the affected and grouped items by a grid-aligned offset. Release snaps a lone item,
 * settles selection and commits. Selection, grouping and Z order are settled together by
 * SelectItems, which runs at most once per gesture.
 */
namespace GraphLibrary.Behaviors
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using Documents;
    using BelraLor;
    using BelraLor.Graph;
    using MVVM.ViewModels;
    using MVVM.ViewModels.GraphItems;
    using MVVM.Views;
    using MVVM.Views.GraphItems;

    /// <summary>
    /// Moves the pressed item with the rest of the selection and any items lying fully inside a
    /// moved comment. Selection is only settled on the first move or release, so a
    /// plain click and a drag behave differently.
    /// </summary>
    internal class GraphItemsMoveBehavior : Behavior
    {
        /// <summary>
        /// Items the gesture acts on directly; SelectItems turns this set into the selection.
        /// </summary>
        private readonly HashSet<GraphItemViewModel> affectedItems = new HashSet<GraphItemViewModel>();
        private List<GraphItemViewModel> groupedItems;
        /// <summary>
        /// Set only when the pressed item was already selected. With Ctrl, a plain click drops it
        /// from the selection; without Ctrl, the selection collapses to it. A drag ignores both.
        /// </summary>
        private readonly GraphItemViewModel candidateForDeselection;
        private readonly GraphItemViewModel candidateForSelection;
        private Vector2 lastPoint;
        private bool isSelectionExecuted;
        private bool isMovingExecuted;
        private bool isRightClick;
        /// <summary>
        /// Sum of the grid-aligned offsets applied so far, so each move adds only the difference to
        /// the new aligned total.
        /// </summary>
        private Vector2 snapPoint = new Vector2();
        private Vector2 startMousePosition;
        private readonly GraphDocument document;

        public GraphItemsMoveBehavior(GraphView view, GraphItemView clickedItem)
            : base(view)
        {
            document = ((GraphViewModel)view.DataContext).Document;

            // Pressing an unselected item acts on it alone, or with Ctrl on it plus the existing
            // selection.
            if (!clickedItem.IsSelected) {
                affectedItems.Add((GraphItemViewModel)clickedItem.DataContext);
                if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control)) {
                    foreach (GraphItemViewModel graphItemViewModel in view.ItemsControl.Items) {
                        if (graphItemViewModel.IsSelected) {
                            affectedItems.Add(graphItemViewModel);
                        }
                    }
                }
            }
            else {
                // Pressing a selected item acts on the whole selection so a drag moves all of it.
                // Whether a click narrows the selection is decided later through the candidates.
                foreach (GraphItemViewModel graphItemViewModel in view.ItemsControl.Items) {
                    if (graphItemViewModel.IsSelected) {
                        affectedItems.Add(graphItemViewModel);
                    }
                }

                if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control)) {
                    candidateForDeselection = (GraphItemViewModel)clickedItem.DataContext;
                }
                else {
                    candidateForSelection = (GraphItemViewModel)clickedItem.DataContext;
                }
            }

            FindGroupedItems();
        }

        public override void StartDragging(MouseEventArgs e)
        {
            if (!document.CurrentGraph.IsReadOnly) {
                if (!view.IsDragging) {
                    view.IsDragging = true;
                    // A right-button gesture never applies the candidates, so it keeps the whole
                    // selection.
                    isRightClick = e.RightButton == MouseButtonState.Pressed;
                    lastPoint = (Vector2)e.GetPosition(view);
                    startMousePosition = lastPoint;
                }
            }
            else {
                // In a read-only graph the dragging flag is not set here, so DragMouse and
                // EndDragging do nothing. Selection is settled and committed at once instead.
                SelectItems();
                ((GraphViewModel)view.DataContext).CommitChanges();
            }
        }

        public override void DragMouse(MouseEventArgs e)
        {
            if (view.IsDragging) {
                var newPoint = e.GetPosition(view);
                if (!newPoint.Equals((Point)lastPoint)) {
                    MoveItems(e);
                    // MoveItems has just set isMovingExecuted, so the first real move settles
                    // selection without applying the click candidates.
                    SelectItems();
                }
            }
        }

        public override void EndDragging(MouseEventArgs e)
        {
            if (view.IsDragging) {
                view.IsDragging = false;
                // Even a click with no movement passes through here, snapping a single movable
                // non-comment item to the document's best-fit position.
                AdjustFinalMovement();
                SelectItems();
                ((GraphViewModel)view.DataContext).CommitChanges();
            }
        }

        public override void CancelDragging()
        {
            if (view.IsDragging) {
                view.IsDragging = false;
            }
        }

        private void AdjustFinalMovement()
        {
            // Snapping applies only when exactly one movable item is affected and it is not a
            // comment. Grouped items are not counted, and multi-item moves keep their grid-aligned
            // positions.
            var items = affectedItems.Where(item => item.GraphItemModel.CanBeMoved).ToList();
            if (items.Count == 1) {
                var item = items[0];
                if (!(item.GraphItemModel is CommentGraphItem)) {
                    var newItemPosition = document.GetBestFitGraphItemPosition(new Vector2(item.X, item.Y), item.GraphItemModel, item.GraphItemModel.Owner);
                    item.X = newItemPosition.X;
                    item.Y = newItemPosition.Y;
                }
            }
        }

        private void SelectItems()
        {
            if (!isSelectionExecuted) {
                // Candidates apply only to a left click that never moved. With A, B and C
                // selected, a plain click on B leaves only B selected, while Ctrl+click on B
                // leaves A and C.
                if (!isMovingExecuted && !isRightClick) {
                    if (candidateForSelection != null) {
                        affectedItems.Clear();
                        affectedItems.Add(candidateForSelection);
                    }

                    if (candidateForDeselection != null) {
                        affectedItems.Remove(candidateForDeselection);
                    }
                }

                // Brings every item's IsSelected in line with affectedItems, changing only the
                // items whose state differs.
                foreach (GraphItemViewModel graphItemViewModel in view.ItemsControl.Items) {
                    if (graphItemViewModel.IsSelected && !affectedItems.Contains(graphItemViewModel)) {
                        graphItemViewModel.IsSelected = false;
                    }
                    else if (!graphItemViewModel.IsSelected && affectedItems.Contains(graphItemViewModel)) {
                        graphItemViewModel.IsSelected = true;
                    }
                }

                // Regrouping follows the selection change because affectedItems may have shrunk,
                // which changes which comments carry items.
                FindGroupedItems();
                OrderItemsByZ();
                isSelectionExecuted = true;
            }
        }

        /// <summary>
        /// Renumbers ZIndex from 0 over all graph items. Comments come first, so they sit lowest;
        /// within each kind, unselected items come before selected ones, and ties keep their
        /// existing ZIndex order. A comment C, node B (Z 2, unselected) and node A (Z 5, selected)
        /// end as C=0, B=1, A=2.
        /// </summary>
        private void OrderItemsByZ()
        {
            var sortedItems = ((GraphViewModel)view.DataContext).GraphItems.SortBy((vm1, vm2) => {
                if (vm1 is CommentGraphItemViewModel && !(vm2 is CommentGraphItemViewModel)) {
                    return -1;
                }
                if (!(vm1 is CommentGraphItemViewModel) && vm2 is CommentGraphItemViewModel) {
                    return 1;
                }
                if (vm1.IsSelected && !vm2.IsSelected) {
                    return 1;
                }
                if (!vm1.IsSelected && vm2.IsSelected) {
                    return -1;
                }
                return vm1.ZIndex.CompareTo(vm2.ZIndex);
            }).ToList();

            foreach (GraphItemViewModel graphItemViewModel in sortedItems) {
                graphItemViewModel.ZIndex = sortedItems.IndexOf(graphItemViewModel);
            }
        }

        /// <summary>
        /// Items whose bounds lie fully inside a moved comment follow it; items already
        /// moved directly are left out so they are not moved twice.
        /// </summary>
        private void FindGroupedItems()
        {
            // Only comments that are themselves affected carry items, and their bounds are read at
            // the moment of the call.
            var commentItems = view.ItemsControl.GetGraphItemsViews()
                .Where(itemView => itemView is CommentGraphItemView && affectedItems.Contains(itemView.DataContext))
                .Cast<CommentGraphItemView>()
                .ToList();

            groupedItems = view.ItemsControl.GetGraphItemsViews()
                .Where(itemView => itemView != null)
                .Where(itemView => commentItems.Any(comment => comment.Bounds.Contains(itemView.Bounds)))
                .Where(itemView => !affectedItems.Contains(itemView.DataContext))
                .Select(itemView => (GraphItemViewModel)itemView.DataContext)
                .ToList();
        }

        private void MoveItems(MouseEventArgs e)
        {
            var newPoint = (Vector2)e.GetPosition(view);

            // The offset is the total displacement since the press, aligned to the grid, minus
            // what was already applied. If the aligned total is (20, 0) and snapPoint is (10, 0),
            // items move by (10, 0) and snapPoint becomes (20, 0).
            var deltaVector = document.GetAlignedToGridPosition(newPoint - startMousePosition) - snapPoint;
            snapPoint += deltaVector;

            MoveItems(deltaVector);
            lastPoint = newPoint;
            isMovingExecuted = true;
        }

        private void MoveItems(Vector2 offset)
        {
            // Items whose model cannot be moved are skipped here but stay affected for selection.
            foreach (GraphItemViewModel graphItem in affectedItems.Where(item => item.GraphItemModel.CanBeMoved)) {
                graphItem.X += offset.X;
                graphItem.Y += offset.Y;
            }

            groupedItems?.ForEach(item =>  {
                if (item.GraphItemModel.CanBeMoved) {
                    item.X += offset.X;
                    item.Y += offset.Y;
                }
            });
        }
    }
}
