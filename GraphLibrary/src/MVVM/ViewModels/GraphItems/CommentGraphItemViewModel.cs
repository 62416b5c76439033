/*
 * Presents a resizable comment item over its model. Size edits are clamped to the comment minimums
 * and held in the view model, and they reach the model only through an undoable resize command
 * when CommitChanges runs. SyncToModel and InitializeFromModel read the model size back through
 * the same clamping setters.
 */
using System;
using GraphLibrary.Commands;
using BelraLor.Graph;
using UiLibrary.Commands;

namespace GraphLibrary.MVVM.ViewModels.GraphItems
{
    public class CommentGraphItemViewModel : GraphItemViewModel
    {
        private CommentGraphItem CommentGraphItemModel
        {
            get { return (CommentGraphItem) GraphItemModel; }
        }

        public CommentGraphItemViewModel(GraphViewModel graphViewModel, CommentGraphItem commentGraphItemModel) : base(graphViewModel, commentGraphItemModel)
        {
        }

        /// <summary>
        /// Unlike the base setter, this one never writes to the model. A value below
        /// CommentGraphItem.MinWidth is stored as MinWidth, and change notification fires only when
        /// the clamped value differs from the stored one.
        /// </summary>
        public override float Width
        {
            get { return width; }
            set
            {
                float modifiedValue = Math.Max(value, CommentGraphItem.MinWidth);
                if (width.Equals(modifiedValue)) return;
                width = modifiedValue;
                OnPropertyChanged("Width");
            }
        }

        public override float Height
        {
            get { return height; }
            set
            {
                // Clamps the same way as Width, using CommentGraphItem.MinHeight as the lower
                // bound.
                float modifiedValue = Math.Max(value, CommentGraphItem.MinHeight);
                if (height.Equals(modifiedValue)) return;
                height = modifiedValue;
                OnPropertyChanged("Height");
            }
        }

        public override void CommitChanges()
        {
            base.CommitChanges();

            // Compares against the model so that an unchanged size pushes no command onto the
            // document's command history.
            if (Width != CommentGraphItemModel.Width || Height != CommentGraphItemModel.Height)
            {
                GraphViewModel.Document.Commands.Do(new ChangeCommentGraphItemSizeCommand(CommentGraphItemModel, Width, Height));
            }            
        }

	    
		
		public override void SyncToModel()
        {
            base.SyncToModel();
            Width = CommentGraphItemModel.Width;
            Height = CommentGraphItemModel.Height;
        }

        protected override void InitializeFromModel()
        {
            base.InitializeFromModel();
            Width = CommentGraphItemModel.Width;
            Height = CommentGraphItemModel.Height;
        }
    }
}
