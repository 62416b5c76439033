/*
 * Resizes a comment item as an undoable command. The two fields always hold the size that is not
 * applied at the moment, and each apply swaps the fields with the item's size, so Do and Redo set
 * the new size and Undo restores the old one.
 */
using UiLibrary.Commands;
using BelraLor.Graph;

namespace GraphLibrary.Commands
{
    public class ChangeCommentGraphItemSizeCommand : Command
	{
		private readonly CommentGraphItem commentGraphItem;

		private float itemWidth;
		private float itemHeight;

		public ChangeCommentGraphItemSizeCommand(CommentGraphItem commentGraphItem, float itemWidth, float itemHeight) : base("Change Item Size")
		{
			this.commentGraphItem = commentGraphItem ?? throw new System.ArgumentNullException(nameof(commentGraphItem));

			this.itemWidth = itemWidth;
			this.itemHeight = itemHeight;
		}

		public override void Do()
		{
			base.Do();
			ApplySize();
		}

		public override void Undo()
		{
			ApplySize();
			base.Undo();
		}

		public override void Redo()
		{
			base.Redo();
			ApplySize();
		}

		/// <summary>
		/// Example: an item of 100x50 with a 200x80 command becomes 200x80, and 100x50 stays in the
		/// fields for Undo.
		/// </summary>
		private void ApplySize()
		{
			var tempHeight = commentGraphItem.Width;
			var tempWidth = commentGraphItem.Height;

			commentGraphItem.Width = itemWidth;
			commentGraphItem.Height = itemHeight;

			itemWidth = tempHeight;
			itemHeight = tempWidth;
		}
	}
}
