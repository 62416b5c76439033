/*
 * Shared colours for background task entries, one per kind of task.
 */
using System.Drawing;

namespace AlnoTix
{
    public class DefaultTaskColors
    {
        public static Color DefaultTaskColor = Color.FromArgb(42, 170, 42);
        /// <summary>
        /// Color is a struct, so this copies the default at type initialisation; reassigning
        /// DefaultTaskColor later leaves it unchanged.
        /// </summary>
        public static Color GenerateTaskColor = DefaultTaskColor;
        public static Color CheckoutTaskColor = Color.FromArgb(221, 170, 42);
        public static Color SaveTaskColor = Color.FromArgb(170, 170, 204);
        public static Color CancelledTaskColor = Color.FromArgb(170, 42, 42);
        public static Color WebTaskColor = Color.FromArgb(227, 255, 255);
    }
}
