using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using UiLibrary.Styles;

namespace UiLibrary.Controls
{
    /// <summary>
    /// Owner-drawn list of ExpandableListItems. Subclasses fill Items and lay them out by setting
    /// each item's Bounds from ScrollOffset; the list paints the items and passes clicks to the
    /// item under the pointer.
    /// </summary>
    public class ExpandableList : Control
    {
        public ExpandableList()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            BackColor = StyleManager.CurrentStyle.AttributeListBackColor;
        }

        public List<ExpandableListItem> Items { get; } = new List<ExpandableListItem>();

        /// <summary>
        /// How far the content is scrolled up, in pixels.
        /// </summary>
        protected virtual int ScrollOffset { get; set; }

        /// <summary>
        /// Height of all items with the one-pixel gaps between them.
        /// </summary>
        public virtual int ContentHeight => Items.Sum(item => item.Bounds.Height) + System.Math.Max(0, Items.Count - 1);

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (var item in Items.Where(item => item.Bounds.IntersectsWith(e.ClipRectangle)))
            {
                item.Paint(e.Graphics);
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Button == MouseButtons.Left)
            {
                ItemAt(e)?.Click(e.Location);
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (e.Button == MouseButtons.Left)
            {
                ItemAt(e)?.DoubleClick();
            }
        }

        private ExpandableListItem ItemAt(MouseEventArgs e)
        {
            // Nested rows may lie inside a taller row above them, so the last match is the
            // innermost one.
            return Items.LastOrDefault(item => item.Bounds.Contains(e.Location));
        }
    }
}
