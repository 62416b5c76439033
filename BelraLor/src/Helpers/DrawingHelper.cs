using System;
using System.Drawing;
using System.Windows.Forms;

namespace BelraLor.Helpers
{
    public static class DrawingHelper
    {
        /// <summary>
        /// Mixes two colours, channel by channel: amount 0 gives first, 1 gives second.
        /// </summary>
        public static Color BlendColors(Color first, Color second, float amount)
        {
            Func<int, int, int> mix = (a, b) => Math.Max(0, Math.Min(255, (int)Math.Round(a + (b - a) * amount)));
            return Color.FromArgb(mix(first.A, second.A), mix(first.R, second.R), mix(first.G, second.G), mix(first.B, second.B));
        }

        /// <summary>
        /// Bounds for a window of the given size opened at a screen position, moved so that it
        /// stays inside the working area of that screen.
        /// </summary>
        public static Rectangle FindAppropriateRectangleForWindow(Point screenPosition, Size size)
        {
            Rectangle area = Screen.FromPoint(screenPosition).WorkingArea;
            int x = screenPosition.X;
            int y = screenPosition.Y;
            if (x + size.Width > area.Right)
                x = Math.Max(area.Left, area.Right - size.Width);
            if (y + size.Height > area.Bottom)
                y = Math.Max(area.Top, screenPosition.Y - size.Height);
            x = Math.Max(area.Left, x);
            y = Math.Max(area.Top, y);
            return new Rectangle(x, y, size.Width, size.Height);
        }
    }
}
