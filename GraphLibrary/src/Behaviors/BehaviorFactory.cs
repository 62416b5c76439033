/*
 * Chooses the mouse interaction for a button press from the hit-test results under the pointer, or
 * returns null when none applies. The checks run in priority order. A left press on a socket in an
 * editable view starts a connection. A left or right press on an item starts a move or a comment
 * resize. A press on this view's empty area starts selection (left) or panning (middle).
 */
namespace GraphLibrary.Behaviors
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Input;
    using System.Windows.Media;
    using BelraLor;
    using MVVM.Views;
    using MVVM.Views.GraphItems;
    using MVVM.Views.Sockets;

    public class BehaviorFactory
    {
        protected readonly GraphView view;

        public BehaviorFactory(GraphView view)
        {
            if (view == null) {
                throw new ArgumentNullException("view");
            }
            this.view = view;
        }

        public virtual Behavior CreateBehavior(MouseButtonEventArgs e, List<HitTestResult> hitTestResults)
        {
            if (hitTestResults != null && hitTestResults.Count > 0) {
                // Position in hitTestResults. Only the comment loop advances it, and the final
                // graph-view check reads whichever result the loop stopped at.
                int index = 0;
                if (view.IsReadOnly == false) {
                    SocketView socketView = hitTestResults[index]?.VisualHit.GetParentOfType<SocketView>();

                    if (socketView != null) {
                        if (e.ChangedButton == MouseButton.Left) {
                            return new ConnectionCreateBehavior(view, socketView);
                        }
                    }
                }

                if (e.ChangedButton == MouseButton.Left || e.ChangedButton == MouseButton.Right) {
                    GraphItemView graphItemView = hitTestResults[index]?.VisualHit.GetParentOfType<GraphItemView>();

                    while (graphItemView != null) {
                        CommentGraphItemView resizeableItemView = graphItemView as CommentGraphItemView;
                        if (resizeableItemView != null) {
                            // A comment moves only by its caption. Read-only views still get the
                            // move behavior here, because that behavior checks the graph's
                            // read-only flag itself when dragging starts.
                            if (hitTestResults[index]?.VisualHit.SearchUpByName("PART_CommentGraphItemCaption") != null) {
                                return new GraphItemsMoveBehavior(view, graphItemView);
                            }
                            if (hitTestResults[index]?.VisualHit.SearchUpByName("PART_CommentGraphItemSizeGrip") != null) {
                                if (view.IsReadOnly == false) {
                                    return new CommentGraphItemChangeSizeBehavior(view, resizeableItemView);
                                }
                                return null;
                            }
                            // A press on a comment's body, away from the caption and grip, falls
                            // through to the next hit result. For results [comment body, node],
                            // index becomes 1 and the node is moved. With no results left, the
                            // press does nothing.
                            if (++index < hitTestResults.Count) {
                                graphItemView = hitTestResults[index].VisualHit.GetParentOfType<GraphItemView>();
                            }
                            else {
                                return null;
                            }
                        }
                        else {
                            return new GraphItemsMoveBehavior(view, graphItemView);
                        }
                    }
                }

                GraphView graphView = hitTestResults[index]?.VisualHit.GetParentOfType<GraphView>();

                // The hit must belong to this very view, not to another GraphView found as an
                // ancestor. A right press on empty space falls through to null.
                if (graphView != null && graphView == view && e.ChangedButton == MouseButton.Left) {
                    return new GraphItemsSelectionBehavior(view);
                }
                if (graphView != null && graphView == view && e.ChangedButton == MouseButton.Middle) {
                    return new GraphMoveBehavior(view);
                }
            }
            return null;
        }
    }
}
