using System.Drawing;
using System.Windows.Forms;
using UiLibrary.Styles;

namespace QuaroDex.EngineLayer.EffectEditor.Controls
{
    /// <summary>
    /// One name in a FlowList; the list places it (Bounds), filters it (IsSatisfiedSearchFilter)
    /// and marks the one under the mouse (IsSelected).
    /// </summary>
    public sealed class FlowListItem
    {
        private const int TextMargin = 4;

        public FlowListItem(string text)
        {
            Text = text ?? string.Empty;
        }

        public string Text { get; }

        public Rectangle Bounds { get; set; }

        public bool IsEnabled { get; set; } = true;

        public bool IsSelected { get; set; }

        public bool IsSatisfiedSearchFilter { get; set; } = true;

        /// <summary>
        /// Items that do not match the search are left out of the layout.
        /// </summary>
        public bool Visible
        {
            get { return IsSatisfiedSearchFilter; }
        }

        public int DetermineMaxWidth(Font font)
        {
            return TextRenderer.MeasureText(Text, font).Width + 2 * TextMargin;
        }

        public void Paint(Graphics graphics, Font font)
        {
            if (!Visible)
                return;

            Color foreColor = !IsEnabled ? StyleManager.CurrentStyle.DisabledTextForeColor
                : IsSelected ? StyleManager.CurrentStyle.SelectedTextForeColor
                : StyleManager.CurrentStyle.TextForeColor;

            if (IsSelected && IsEnabled)
            {
                using (var brush = new SolidBrush(StyleManager.CurrentStyle.SelectedModuleBackColor))
                    graphics.FillRectangle(brush, Bounds);
            }

            TextRenderer.DrawText(graphics, Text, font, Bounds, foreColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.NoPadding);
        }
    }
}
