/*
 * This combo box draws its own list items. The selected item gets highlight colours and a bold
 * font. The constructor forces OwnerDrawFixed, and the shadowing DrawMode property ignores
 * assignments. OnDrawItem fills the item background, draws the item text at the top-left of its
 * bounds, then draws the focus rectangle.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace UiLibrary.Controls
{
    [ToolboxItem(false)]
    public sealed class ComboBox : System.Windows.Forms.ComboBox
    {
        public ComboBox()
        {
            base.DrawMode = DrawMode.OwnerDrawFixed;
            HighlightBackColor = Color.Black;
            HighlightForeColor = Color.White;
        }

        /// <summary>
        /// A value of 1 matches DrawMode.OwnerDrawFixed, the mode the constructor sets, so the
        /// designer does not serialize it.
        /// </summary>
        [DefaultValue(1)]
        public new DrawMode DrawMode { get { return base.DrawMode; } set { /* Empty setter to prohibit setting inside Designer. */ } }

        public Color HighlightBackColor { get; set; }

        public Color HighlightForeColor { get; set; }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Index is -1 when there is no item to draw, and Items[-1] would throw.
            if (e.Index < 0)
            {
                return;
            }
            using (SolidBrush backBrush = new SolidBrush((e.State & DrawItemState.Selected) == DrawItemState.Selected ? HighlightBackColor : BackColor))
            {
                e.Graphics.FillRectangle(backBrush, e.Bounds);
            }

            using (SolidBrush foreBrush = new SolidBrush((e.State & DrawItemState.Selected) == DrawItemState.Selected ? HighlightForeColor : ForeColor))
            {
                // A new font is derived from e.Font for each item and disposed after drawing.
                using (Font font = new Font(e.Font, (e.State & DrawItemState.Selected) == DrawItemState.Selected ? FontStyle.Bold : FontStyle.Regular))
                {
                    e.Graphics.DrawString(GetItemText(Items[e.Index]), font, foreBrush, new Point(e.Bounds.X, e.Bounds.Y));
                }
            }

            e.DrawFocusRectangle();

            base.OnDrawItem(e);
        }
    }
}
