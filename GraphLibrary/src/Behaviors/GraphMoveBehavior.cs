/*
 * Pans the graph by dragging, rewriting the graph view model's X and Y and converting pointer
 * movement to graph units through the current zoom. The start offset is read in the constructor
 * and the start pointer in StartDragging. Every move recomputes from these two rather than
 * accumulating. On release the final offset is applied, the canvas is enlarged if the offset
 * passed its edge, and the change is committed.
 */
namespace GraphLibrary.Behaviors
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using BelraLor;
    using MVVM.Controls;
    using MVVM.ViewModels;
    using MVVM.Views;

    public class GraphMoveBehavior : Behavior
    {
        private readonly GraphViewModel graphViewModel;
        private double x;
        private double y;
        private Point startPosition;
        private readonly ZoomAndPanControl zoomAndPanControl;

        public GraphMoveBehavior(GraphView view)
            : base(view)
        {
            graphViewModel = view.DataContext as GraphViewModel;
            if (graphViewModel == null) {
                throw new NullReferenceException("graphViewModel");
            }

            zoomAndPanControl = view.GetParentOfType<ZoomAndPanControl>();
            if (zoomAndPanControl == null) {
                throw new NullReferenceException("zoomAndPanControl");
            }

            // Starting offset; each move adds the pointer's total travel, scaled by zoom, to it.
            x = graphViewModel.X;
            y = graphViewModel.Y;
        }

        public override void StartDragging(MouseEventArgs e)
        {
            if (!view.IsDragging) {
                view.IsDragging = true;
                zoomAndPanControl.IsPanning = true;
                startPosition = e.GetPosition(view.CompoundGraphView);
            }
        }

        public override void DragMouse(MouseEventArgs e)
        {
            if (view.IsDragging) {
                // The delta is start minus current, so the offset moves opposite to the pointer.
                // At Zoom 2, a 100-pixel drag to the right lowers X by 50.
                var delta = startPosition - e.GetPosition(view.CompoundGraphView);
                graphViewModel.X = x + delta.X / graphViewModel.Zoom;
                graphViewModel.Y = y + delta.Y / graphViewModel.Zoom;
            }
        }

        public override void EndDragging(MouseEventArgs e)
        {
            if (view.IsDragging) {
                view.IsDragging = false;
                zoomAndPanControl.IsPanning = false;
                var delta = startPosition - e.GetPosition(view.CompoundGraphView);
                var newX = x + delta.X / graphViewModel.Zoom;
                var newY = y + delta.Y / graphViewModel.Zoom;
                var currentWidth = graphViewModel.GraphWidth;
                var currentHeight = graphViewModel.GraphHeight;
                // The limit is half the graph size minus half the visible viewport. With
                // GraphWidth 1000 and a viewport width of 400, maxX is 300, so ending at X 350
                // doubles the width to 2000. Each dimension doubles at most once per release,
                // however far it was passed.
                var maxX = 0.5 * graphViewModel.GraphWidth - 0.5 * zoomAndPanControl.ContentViewportWidth;
                var maxY = 0.5 * graphViewModel.GraphHeight - 0.5 * zoomAndPanControl.ContentViewportHeight;

                if (newX < -maxX || newX > maxX) {
                    currentWidth *= 2;
                }
                if (newY < -maxY || newY > maxY) {
                    currentHeight *= 2;
                }

                graphViewModel.GraphWidth = currentWidth;
                graphViewModel.GraphHeight = currentHeight;
                graphViewModel.X = newX;
                graphViewModel.Y = newY;
                graphViewModel.CommitChanges();
            }
        }

        /// <summary>
        /// Cancel clears only the dragging flag. The offset written during the drag and the panning
        /// flag stay as they are.
        /// </summary>
        public override void CancelDragging()
        {
            if (view.IsDragging) {
                view.IsDragging = false;
            }
        }
    }
}
