/*
 * Resizes a comment item by dragging its size grip, writing width and height to the comment's view
 * model while the mouse moves and committing once on release. StartDragging must run first. It
 * sets the view's dragging and resizing flags and snapshots the pointer and the comment's size,
 * and DragMouse and EndDragging both rely on that.
 */
namespace GraphLibrary.Behaviors
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using BelraLor;
    using MVVM.ViewModels.GraphItems;
    using MVVM.Views;
    using MVVM.Views.GraphItems;

    internal class CommentGraphItemChangeSizeBehavior : Behavior
    {
        private readonly CommentGraphItemView resizeableCommentGraphItemView;
        private Vector2 startMousePosition;
        private float startCommentWidth;
        private float startCommentHeight;

        public CommentGraphItemChangeSizeBehavior(GraphView view, CommentGraphItemView resizeableItemView)
            : base(view)
        {
            if (resizeableItemView == null) {
                throw new ArgumentNullException("resizeableItemView");
            }
            resizeableCommentGraphItemView = resizeableItemView;
        }

        public override void StartDragging(MouseEventArgs e)
        {
            if (!view.IsDragging) {
                view.IsDragging = true;
                view.IsResizing = true;
                startMousePosition = (Vector2)e.GetPosition(view);
                // The hard cast requires the DataContext to be a CommentGraphItemViewModel.
                // DragMouse and EndDragging use an as-cast instead and skip the update when it
                // fails.
                startCommentWidth = ((CommentGraphItemViewModel)resizeableCommentGraphItemView.DataContext).Width;
                startCommentHeight = ((CommentGraphItemViewModel)resizeableCommentGraphItemView.DataContext).Height;
            }
        }

        public override void DragMouse(MouseEventArgs e)
        {
            if (view.IsDragging) {
                var newMousePosition = (Vector2)e.GetPosition(view);
                if (!startMousePosition.Equals(newMousePosition)) {
                    Vector2 deltaVector = newMousePosition - startMousePosition;
                    var commentGraphItemViewModel = resizeableCommentGraphItemView.DataContext as CommentGraphItemViewModel;

                    if (commentGraphItemViewModel != null) {
                        // Size is the start size plus the total pointer offset, not accumulated
                        // per event. A 200×100 comment dragged by (30, -10) becomes 230×90 however
                        // many move events arrived.
                        commentGraphItemViewModel.Width = startCommentWidth + deltaVector.X;
                        commentGraphItemViewModel.Height = startCommentHeight + deltaVector.Y;
                    }
                }
            }
        }

        public override void EndDragging(MouseEventArgs e)
        {
            if (view.IsDragging) {
                view.IsDragging = false;
                view.IsResizing = false;
                (resizeableCommentGraphItemView.DataContext as CommentGraphItemViewModel)?.CommitChanges();
            }
        }

        /// <summary>
        /// Cancelling only clears the flags. It neither commits nor restores the size already
        /// written to the view model.
        /// </summary>
        public override void CancelDragging()
        {
            if (view.IsDragging) {
                view.IsDragging = false;
                view.IsResizing = false;
            }
        }
    }
}
