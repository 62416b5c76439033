/*
 * Lays out state-machine transitions and rule states on a graph view. PerformLayout first sets
 * each auto-layout transition's BeginPoint and EndPoint between the bounds of its two state nodes.
 * It then groups auto-layout rule states by transition and spreads each group along that
 * transition's line. The second pass reads the points written by the first pass, so the order
 * matters. Both placements shift items sideways, off the line between the states, by an amount
 * that depends on direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GraphLibrary.MVVM.Views;
using GraphLibrary.MVVM.Views.Connections;
using Genome.AnimEditor.MVVM.ViewModels.StateMachine.Transitions;
using Genome.AnimEditor.MVVM.ViewModels.StateMachine.States;
using BelraLor.Graph;

namespace Genome.AnimEditor.MVVM.Views.StateMachine
{
    public sealed class StateMachineGraphLayoutManager : LayoutManager
    {
        public StateMachineGraphLayoutManager(GraphView graphView)
            : base(graphView)
        {
        }

        public override void PerformLayout()
        {
            // Only connection views that report SupportsAutoLayout are moved.
            foreach (var connectionView in GraphView.ConnectionsControl.GetConnectionViews())
            {
                if (connectionView != null && connectionView.SupportsAutoLayout)
                {
                    PerformLayout(connectionView);
                }
            }

            // Each transition maps to the rule states that are laid out along it.
            var graphItems = new Dictionary<TransitionViewModel, List<RuleStateViewModel>>();
            GraphView.ItemsControl.GetGraphItemsViews().Where(graphItemView => graphItemView != null && graphItemView.SupportsAutoLayout).ToList().ForEach(graphItemView =>
            {
                var ruleStateViewModel = graphItemView.DataContext as RuleStateViewModel;
                if (ruleStateViewModel != null)
                {
                    var isAdd = false;
                    // The loop doesn't stop at the first match, so a rule state whose transition
                    // IsDirectedAs matches several keys joins each of those groups.
                    foreach (var transitionViewModel in graphItems.Keys)
                    {
                        if (ruleStateViewModel.GraphItemModel.ParentTransition.IsDirectedAs(transitionViewModel.Model))
                        {
                            graphItems[transitionViewModel].Add(ruleStateViewModel);
                            isAdd = true;
                        }
                    }
                    if (!isAdd)
                    {
                        // With no matching group, a new one starts, keyed by the rule state's own
                        // ParentTransition.
                        graphItems[ruleStateViewModel.ParentTransition] = new List<RuleStateViewModel> {ruleStateViewModel};
                    }
                }
            });
            foreach (var keyValuePair in graphItems)
            {
                // Runs after the transition pass, so BeginPoint and EndPoint are already placed.
                PerformLayout(keyValuePair.Value, keyValuePair.Key);
            }
        }

        private void PerformLayout(ConnectionView connectionView)
        {
            var transitionViewModel = connectionView.DataContext as TransitionViewModel;
            if (transitionViewModel != null && transitionViewModel.BeginSocket != null && transitionViewModel.EndSocket != null)
            {
                // ?.Bounds gives null when no presenter holds the socket owner, and that
                // transition is left untouched.
                var beginStateBounds = GraphView.ItemsControl.GetGraphItems().FirstOrDefault(graphItemPresenter => graphItemPresenter.DataContext == transitionViewModel.BeginSocket.Owner)?.Bounds;
                var endStateBounds = GraphView.ItemsControl.GetGraphItems().FirstOrDefault(graphItemPresenter => graphItemPresenter.DataContext == transitionViewModel.EndSocket.Owner)?.Bounds;
                if (beginStateBounds != null && endStateBounds != null)
                {
                    UpdateTransitionStartEndPoints(transitionViewModel, beginStateBounds.Value, endStateBounds.Value);
                }
            }
        }

        private void UpdateTransitionStartEndPoints(TransitionViewModel transitionViewModel, Rect beginStateBounds, Rect endStateBounds)
        {
            // True when the horizontal spans overlap, that is when one box's left edge lies within
            // the other's span; the line is then vertical.
            if (beginStateBounds.Left <= endStateBounds.Right && beginStateBounds.Left >= endStateBounds.Left || endStateBounds.Left <= beginStateBounds.Right && endStateBounds.Left >= beginStateBounds.Left)
            {
                double x;
                if (beginStateBounds.Left <= endStateBounds.Right && beginStateBounds.Left >= endStateBounds.Left)
                {
                    // Midpoint of the overlap: begin spans 60..120 and end spans 0..100, so x =
                    // (60 + 100) / 2 = 80.
                    x = (beginStateBounds.Left + Math.Min(endStateBounds.Right, beginStateBounds.Right))*0.5;
                }
                else
                {
                    x = (endStateBounds.Left + Math.Min(endStateBounds.Right, beginStateBounds.Right))*0.5;
                }
                double y1, y2;
                // Begin above end runs from begin's bottom to end's top; otherwise from begin's
                // top to end's bottom. Equal tops take the second case.
                if (beginStateBounds.Top < endStateBounds.Top)
                {
                    y1 = beginStateBounds.Bottom;
                    y2 = endStateBounds.Top;
                }
                else
                {
                    y1 = beginStateBounds.Top;
                    y2 = endStateBounds.Bottom;
                }
                UpdateTransitionStartEndPoints(transitionViewModel, new Point(x, y1), new Point(x, y2));
            }
            else if (beginStateBounds.Top <= endStateBounds.Bottom && beginStateBounds.Top >= endStateBounds.Top || endStateBounds.Top <= beginStateBounds.Bottom && endStateBounds.Top >= beginStateBounds.Top)
            {
                double y;
                if (beginStateBounds.Top <= endStateBounds.Bottom && beginStateBounds.Top >= endStateBounds.Top)
                {
                    y = (beginStateBounds.Top + Math.Min(endStateBounds.Bottom, beginStateBounds.Bottom))*0.5;
                }
                else
                {
                    y = (endStateBounds.Top + Math.Min(endStateBounds.Bottom, beginStateBounds.Bottom))*0.5;
                }
                double x1, x2;
                if (beginStateBounds.Left < endStateBounds.Left)
                {
                    x1 = beginStateBounds.Right;
                    x2 = endStateBounds.Left;
                }
                else
                {
                    x1 = beginStateBounds.Left;
                    x2 = endStateBounds.Right;
                }
                UpdateTransitionStartEndPoints(transitionViewModel, new Point(x1, y), new Point(x2, y));
            }
            else
            {
                // No overlap on either axis: the corner pair with the smallest Manhattan distance
                // is used. For begin 0,0..10,10 and end 20,30..40,50 the pair is (10,10) and
                // (20,30), at distance 30.
                var points1 = new[] {beginStateBounds.TopLeft, beginStateBounds.TopRight, beginStateBounds.BottomLeft, beginStateBounds.BottomRight};
                var points2 = new[] {endStateBounds.TopLeft, endStateBounds.TopRight, endStateBounds.BottomLeft, endStateBounds.BottomRight};
                var point1 = new Point();
                var point2 = new Point();
                // MaxValue lets the first pair always win; a later pair must be strictly shorter,
                // so ties keep the earlier pair.
                var minLength = Double.MaxValue;
                foreach (var currPoint1 in points1)
                {
                    foreach (var currPoint2 in points2)
                    {
                        double currLength;
                        if ((currLength = Math.Abs(currPoint1.X - currPoint2.X) + Math.Abs(currPoint1.Y - currPoint2.Y)) < minLength)
                        {
                            minLength = currLength;
                            point1 = currPoint1;
                            point2 = currPoint2;
                        }
                    }
                }
                UpdateTransitionStartEndPoints(transitionViewModel, point1, point2);
            }
        }

        private void UpdateTransitionStartEndPoints(TransitionViewModel transitionViewModel, Point desiredBeginPoint, Point desiredEndPoint)
        {
            // (sin, -cos) of this angle is perpendicular to the line, so both ends shift 5 units
            // sideways. A reverse transition's angle differs by pi and flips the shift, so the two
            // arrows between one pair of states don't overlap. Example: begin (0,0) and end
            // (100,0) give angle pi and a shift of (0,5).
            var angle = Math.Atan2(desiredBeginPoint.Y - desiredEndPoint.Y, desiredBeginPoint.X - desiredEndPoint.X);
            transitionViewModel.BeginPoint = desiredBeginPoint + new Vector(5*Math.Sin(angle), -5*Math.Cos(angle));
            transitionViewModel.EndPoint = desiredEndPoint + new Vector(5*Math.Sin(angle), -5*Math.Cos(angle));
        }

        private void PerformLayout(List<RuleStateViewModel> ruleStates, TransitionViewModel targetTransition)
        {
            // The same perpendicular as in the transition shift, but 33 units long, so rule states
            // sit beside the arrow.
            var angle = Math.Atan2(targetTransition.BeginPoint.Y - targetTransition.EndPoint.Y, targetTransition.BeginPoint.X - targetTransition.EndPoint.X);
            var offset = new Vector(33*Math.Sin(angle), -33*Math.Cos(angle));
            for (int currIndex = 0; currIndex < ruleStates.Count; currIndex++)
            {
                var oldCenter = (Point) ((Vector) (targetTransition.BeginPoint + (Vector) targetTransition.EndPoint)*0.5);
                // Positions are 33 apart and centered on the midpoint: 3 states give -33, 0 and
                // 33, and 1 state gives 0.
                var currDistance = (currIndex - (ruleStates.Count - 1)*0.5)*33;
                // Steps along the line's direction (cos, sin) of the same angle.
                var newCenterX = oldCenter.X + currDistance*Math.Cos(angle);
                var newCenterY = oldCenter.Y + currDistance*Math.Sin(angle);

                // 16.5, half of 33, is taken off the computed center before it is stored as the
                // view coordinate.
                ruleStates[currIndex].XInView = (float) (newCenterX + offset.X - 16.5);
                ruleStates[currIndex].YInView = (float) (newCenterY + offset.Y - 16.5);
            }
        }
    }
}
