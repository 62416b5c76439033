/*
 * Rubber-band selection of graph items. The constructor clears the current selection,
 * StartDragging records the press point in the drag-selection control's coordinates and shows the
 * rectangle, and each DragMouse resizes the rectangle and recomputes every item's IsSelected from
 * it. EndDragging hides the rectangle and commits the graph view model's changes; CancelDragging
 * only hides it and resets the flags. The view's IsDragging flag guards each step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.GraphItems;
using GraphLibrary.MVVM.Views;
using GraphLibrary.MVVM.Views.GraphItems;

namespace GraphLibrary.Behaviors
{
    internal class GraphItemsSelectionBehavior : Behavior
    {
        /// <summary>
        /// Press point in DragSelectionControl coordinates; it stays the fixed corner of the
        /// rectangle for the whole drag.
        /// </summary>
        private Point originalMouseClick;

        public GraphItemsSelectionBehavior(GraphView view)
            : base(view)
        {
            GraphViewModel viewModel = (GraphViewModel)view.DataContext;
            // Deselecting here means every new drag starts from an empty selection, even if it
            // ends up selecting nothing.
            viewModel.DeselectAllItems();
        }

        public override void StartDragging(MouseEventArgs e)
        {
            if (!view.IsDragging)
            {
                view.IsDragging = true;
                view.IsSelecting = true;

                originalMouseClick = e.GetPosition(view.DragSelectionControl);

                view.DragSelectionControl.DragSelectionRectangleX = (float)originalMouseClick.X;
                view.DragSelectionControl.DragSelectionRectangleY = (float)originalMouseClick.Y;
                view.DragSelectionControl.DragSelectionRectangleVisibility = Visibility.Visible;
            }
        }

        public override void DragMouse(MouseEventArgs e)
        {
            if (view.IsDragging)
            {
                // Drawing must come before the preview, because the preview reads the rectangle
                // back from the control's properties.
                DrawSelectionRectangle(e);
                PreviewSelectedGraphItems();
            }
        }

        public override void EndDragging(MouseEventArgs e)
        {
            if (view.IsDragging)
            {
                view.IsDragging = false;
                view.IsSelecting = false;

                view.DragSelectionControl.DragSelectionRectangleVisibility = Visibility.Hidden;

                GraphViewModel viewModel = (GraphViewModel)view.DataContext;
                // Only a completed drag commits; the IsSelected changes made during DragMouse are
                // committed here.
                viewModel.CommitChanges();
            }
        }

        public override void CancelDragging()
        {
            // Cancel resets the flags and hides the rectangle, but it neither calls CommitChanges
            // nor undoes the IsSelected values set during the preview.
            if (view.IsDragging)
            {
                view.IsDragging = false;
                view.IsSelecting = false;

                view.DragSelectionControl.DragSelectionRectangleVisibility = Visibility.Hidden;
            }
        }

        private void DrawSelectionRectangle(MouseEventArgs e)
        {
            Point endMouseClick = e.GetPosition(view.DragSelectionControl);
            // Taking the min and max of the two points keeps width and height non-negative
            // whichever way the mouse moves: press (100,50) and pointer (40,80) give X 40, Y 50,
            // width 60, height 30. drawSize holds the bottom-right corner, not a size.
            Point drawPoint = new Point(Math.Min(originalMouseClick.X, endMouseClick.X), Math.Min(originalMouseClick.Y, endMouseClick.Y));
            Point drawSize = new Point(Math.Max(originalMouseClick.X, endMouseClick.X), Math.Max(originalMouseClick.Y, endMouseClick.Y));

            view.DragSelectionControl.DragSelectionRectangleX = (float)drawPoint.X;
            view.DragSelectionControl.DragSelectionRectangleY = (float)drawPoint.Y;
            view.DragSelectionControl.DragSelectionRectangleWidth = (float)(drawSize.X - drawPoint.X);
            view.DragSelectionControl.DragSelectionRectangleHeight = (float)(drawSize.Y - drawPoint.Y);
        }

        private void PreviewSelectedGraphItems()
        {
            Rect selectionRectangle = new Rect(view.DragSelectionControl.DragSelectionRectangleX,
                view.DragSelectionControl.DragSelectionRectangleY,
                view.DragSelectionControl.DragSelectionRectangleWidth,
                view.DragSelectionControl.DragSelectionRectangleHeight
            );

            // Translating two opposite corners moves the rectangle from the drag-selection
            // control's space into the GraphView's, so it can be compared with item bounds.
            Rect selectionRectangleInView = new Rect(
                view.DragSelectionControl.TranslatePoint(selectionRectangle.TopLeft, view),
                view.DragSelectionControl.TranslatePoint(selectionRectangle.BottomRight, view)
            );

            // Null entries from GetGraphItemsViews are dropped before the items are split by kind.
            List<GraphItemView> graphItemViews = view.ItemsControl.GetGraphItemsViews().Where(item => item != null).ToList();

            List<CommentGraphItemView> commentGraphItemsViews = graphItemViews.OfType<CommentGraphItemView>().ToList();
            // Comment items are split out because only their caption area counts as a hit, while
            // all other items use their full Bounds.
            List<GraphItemView> graphNodeViews = graphItemViews.Except(commentGraphItemsViews).ToList();

            commentGraphItemsViews.ForEach(item =>
            {
                GraphItemViewModel viewModel = item.DataContext as GraphItemViewModel;
                if (viewModel != null)
                    viewModel.IsSelected = selectionRectangleInView.IntersectsWith(item.CaptionBounds);
            });
            graphNodeViews.ForEach(item =>
            {
                GraphItemViewModel viewModel = item.DataContext as GraphItemViewModel;
                if (viewModel != null)
                    viewModel.IsSelected = selectionRectangleInView.IntersectsWith(item.Bounds);
            });
        }
    }
}
