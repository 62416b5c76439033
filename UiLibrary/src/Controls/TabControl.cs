/*
 * Draws each tab header itself: OwnerDrawFixed makes the base control call OnDrawItem once per
 * tab, and that method fills the header and centres its text in the current style's colours.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using UiLibrary.Styles;

namespace UiLibrary.Controls
{
    /// <summary>
    /// Tab control whose tab headers are drawn in the current style's colors.
    /// </summary>
    [ToolboxItem(false)]
    public sealed class TabControl : System.Windows.Forms.TabControl
    {
        public TabControl()
        {
            DrawMode = TabDrawMode.OwnerDrawFixed;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            IStyle style = StyleManager.CurrentStyle;
            // The selected tab uses the tab colour and the selected text colour; the others take
            // the panel colour.
            bool selected = e.Index == SelectedIndex;
            using (var brush = new SolidBrush(selected ? style.SubWindowTabBackColor : style.SubWindowTabsPanelBackColor))
            {
                e.Graphics.FillRectangle(brush, e.Bounds);
            }
            // The range check keeps TabPages from being indexed outside its pages.
            if (e.Index >= 0 && e.Index < TabPages.Count)
            {
                TextRenderer.DrawText(e.Graphics, TabPages[e.Index].Text, Font, e.Bounds,
                    selected ? style.SelectedTextForeColor : style.TextForeColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
            }
            base.OnDrawItem(e);
        }
    }
}
