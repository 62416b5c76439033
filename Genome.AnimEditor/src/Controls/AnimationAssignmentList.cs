/*
 * A custom-drawn column of an animation assignment panel: a header at the top and the rows of
 * FilteredItems beneath it, 19 pixels apart and shifted by ScrollOffset. Items and FilteredItems
 * are filled from outside, and UpdateLayout gives each row the Bounds that painting and hit
 * testing use. Clicking a row with a sequence in an assignable column opens a reusable resource
 * drop-down, and the chosen resource is reported to the nearest AnimationAssignmentPanel ancestor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Genome.AnimEditor.Forms;
using Genome.DataModel.AnimationSequences;
using DortaLor;
using ResourceSelectorPlugin;

namespace Genome.AnimEditor.Controls
{
	/// <summary>
	/// One column of the animation assignment panel: a header and one row per sequence. The rows
	/// of an assignable column open a picker of animation resources when clicked.
	/// </summary>
	internal sealed class AnimationAssignmentList : Control
	{
		/// <summary>
		/// Each row is this tall plus a 1-pixel separator, giving a 19-pixel pitch.
		/// </summary>
		public const int ItemHeight = 18;

		private readonly string header;
		private readonly bool isAssignable;
		/// <summary>
		/// Created on the first qualifying click and reused afterwards.
		/// </summary>
		private ResourceSelectorDropDown<AnimationResource> dropDown;
		/// <summary>
		/// The row clicked last; the drop-down's close handler reads it.
		/// </summary>
		private AnimationAssignmentListItem pickedItem;

		public AnimationAssignmentList(string header, bool isAssignable)
		{
			this.header = header;
			this.isAssignable = isAssignable;
			DoubleBuffered = true;
		}

		public List<AnimationAssignmentListItem> Items { get; } = new List<AnimationAssignmentListItem>();

		public List<AnimationAssignmentListItem> FilteredItems { get; } = new List<AnimationAssignmentListItem>();

		public int ScrollOffset { get; set; }

		/// <summary>
		/// The header row is included: 3 filtered rows give 4 × 19 = 76 pixels.
		/// </summary>
		public int ContentHeight => (FilteredItems.Count + 1) * (ItemHeight + 1);

		public Color ItemForeColor { get; set; }
		public Color ItemBackgroundColor { get; set; }
		public Color ItemHeaderForeColor { get; set; }
		public Color ItemHeaderBackgroundColor { get; set; }
		public Color SeparatorColor { get; set; }

		/// <summary>
		/// True when the row's text holds every search word (the words are lower case).
		/// </summary>
		public bool FilterItem(int index, string[] searchWords)
		{
			// The index refers to Items; with no search words every row passes.
			string text = (Items[index].Text ?? string.Empty).ToLowerInvariant();
			return searchWords.All(word => text.Contains(word));
		}

		/// <summary>
		/// Rows follow the header, shifted up by the shared scroll offset.
		/// </summary>
		public void UpdateLayout()
		{
			for (int i = 0; i < FilteredItems.Count; i++)
			{
				// Example: row 0 with offset 0 sits at y 19, just under the header; an offset of
				// 38 moves row 2 to that spot.
				FilteredItems[i].Bounds = new Rectangle(0, (i + 1) * (ItemHeight + 1) - ScrollOffset, ClientSize.Width, ItemHeight);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			using (var separatorPen = new Pen(SeparatorColor))
			{
				// Only rows touching the repaint area are drawn, each with its separator on its
				// bottom edge, in the one-pixel gap before the next row.
				foreach (AnimationAssignmentListItem item in FilteredItems.Where(item => item.Bounds.IntersectsWith(e.ClipRectangle)))
				{
					TextRenderer.DrawText(e.Graphics, item.Text, Font, item.Bounds, ItemForeColor, ItemBackgroundColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
					e.Graphics.DrawLine(separatorPen, item.Bounds.Left, item.Bounds.Bottom, item.Bounds.Right, item.Bounds.Bottom);
				}
				// The header is painted last, so rows scrolled upward are covered by it.
				var headerBounds = new Rectangle(0, 0, ClientSize.Width, ItemHeight);
				TextRenderer.DrawText(e.Graphics, header, Font, headerBounds, ItemHeaderForeColor, ItemHeaderBackgroundColor, TextFormatFlags.VerticalCenter);
				e.Graphics.DrawLine(separatorPen, 0, headerBounds.Bottom, headerBounds.Right, headerBounds.Bottom);
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// Row widths follow the client width, so the rows are laid out again and the control
			// repainted.
			UpdateLayout();
			Invalidate();
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			// Rows of the name column have no sequence and cannot be picked; a click on no such
			// row clears the picked row.
			pickedItem = isAssignable ? FilteredItems.FirstOrDefault(item => item.Bounds.Contains(e.Location) && item.Sequence != null) : null;
			if (pickedItem == null)
				return;

			if (dropDown == null)
			{
				dropDown = new ResourceSelectorDropDown<AnimationResource>();
				dropDown.Closed += DropDownOnClosed;
			}
			// Cleared so that a resource chosen on an earlier opening is not taken as the new
			// choice.
			dropDown.ActiveResource = null;
			dropDown.Show(this, PointToScreen(e.Location));
		}

		private void DropDownOnClosed(object sender, ToolStripDropDownClosedEventArgs e)
		{
			AnimationResource resource = dropDown.ActiveResource;
			// Only a click on an item that leaves a resource selected applies; dismissing the
			// drop-down changes nothing.
			if (e.CloseReason != ToolStripDropDownCloseReason.ItemClicked || resource == null || pickedItem == null)
				return;

			Control panel = Parent;
			// The panel can be any ancestor, not only the direct parent; if none is found nothing
			// is reported.
			while (panel != null && !(panel is AnimationAssignmentPanel))
				panel = panel.Parent;
			(panel as AnimationAssignmentPanel)?.OnAnimationAssignmentChanged(pickedItem.Sequence, resource.GUID);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && dropDown != null)
			{
				// The handler is unhooked before the drop-down is disposed.
				dropDown.Closed -= DropDownOnClosed;
				dropDown.Dispose();
				dropDown = null;
			}
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// A row of an assignment column. The sequence is null in the short name column.
	/// </summary>
	internal sealed class AnimationAssignmentListItem
	{
		public AnimationAssignmentListItem(AnimationSequence sequence, string text, AnimationAssignmentList owner, bool isSelected)
		{
			Sequence = sequence;
			Text = text;
			Owner = owner;
			IsSelected = isSelected;
		}

		public AnimationSequence Sequence { get; }

		public string Text { get; }

		public AnimationAssignmentList Owner { get; }

		public bool IsSelected { get; set; }

		/// <summary>
		/// Stays empty until UpdateLayout places the row.
		/// </summary>
		public Rectangle Bounds { get; set; } = Rectangle.Empty;
	}
}
