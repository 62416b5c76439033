/*
 * Provides one shared ToolStrip renderer whose colors come from StyleManager.CurrentStyle. The
 * color table exposes properties that read the current style on each access, so switching the
 * style changes the colors of the next repaint without a new renderer. Text and arrow colors are
 * set on the event arguments before the base renderer draws.
 */
using System.Drawing;
using System.Windows.Forms;
using UiLibrary.Styles;

namespace UiLibrary
{
    /// <summary>
    /// Paints tool strips, menus and context menus in the current style's colors.
    /// </summary>
    public sealed class DarkThemeRenderer : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Single shared instance, since the constructor is private; assign it to a ToolStrip's
        /// Renderer or to ToolStripManager.Renderer.
        /// </summary>
        public static DarkThemeRenderer Instance { get; } = new DarkThemeRenderer();

        private DarkThemeRenderer()
            : base(new DarkColorTable())
        {
            // Square corners instead of the professional renderer's rounded tool strip edges.
            RoundedEdges = false;
        }

        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            // Set before calling base so the base draws with it; the item's Enabled state picks
            // between the two style colors.
            e.TextColor = e.Item.Enabled ? StyleManager.CurrentStyle.TextForeColor : StyleManager.CurrentStyle.DisabledTextForeColor;
            base.OnRenderItemText(e);
        }

        protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
        {
            // Submenu and drop-down arrows always take the normal text color, even on disabled
            // items.
            e.ArrowColor = StyleManager.CurrentStyle.TextForeColor;
            base.OnRenderArrow(e);
        }

        private sealed class DarkColorTable : ProfessionalColorTable
        {
            /// <summary>
            /// Read on every property access, so the table follows style changes.
            /// </summary>
            private static IStyle Style => StyleManager.CurrentStyle;

            /// <summary>
            /// Every gradient stop gets the same color, so strips, menus and image margins paint
            /// flat.
            /// </summary>
            public override Color ToolStripGradientBegin => Style.ToolStripBackColor;
            public override Color ToolStripGradientMiddle => Style.ToolStripBackColor;
            public override Color ToolStripGradientEnd => Style.ToolStripBackColor;
            public override Color ToolStripBorder => Style.ToolStripBackColor;
            public override Color ToolStripDropDownBackground => Style.ToolStripBackColor;
            public override Color ImageMarginGradientBegin => Style.ToolStripBackColor;
            public override Color ImageMarginGradientMiddle => Style.ToolStripBackColor;
            public override Color ImageMarginGradientEnd => Style.ToolStripBackColor;
            public override Color MenuStripGradientBegin => Style.ToolStripBackColor;
            public override Color MenuStripGradientEnd => Style.ToolStripBackColor;
            public override Color MenuBorder => Style.MenuBorderColor;
            public override Color MenuItemBorder => Style.ToolStripButtonBorderColor;
            /// <summary>
            /// Hovered and pressed menu items share one color, so pressing shows no change from
            /// hovering.
            /// </summary>
            public override Color MenuItemSelected => Style.MenuSubItemSelectedBackColor;
            public override Color MenuItemSelectedGradientBegin => Style.MenuSubItemSelectedBackColor;
            public override Color MenuItemSelectedGradientEnd => Style.MenuSubItemSelectedBackColor;
            public override Color MenuItemPressedGradientBegin => Style.MenuSubItemSelectedBackColor;
            public override Color MenuItemPressedGradientEnd => Style.MenuSubItemSelectedBackColor;
            public override Color ButtonSelectedBorder => Style.ToolStripButtonBorderColor;
            public override Color ButtonSelectedGradientBegin => Style.MenuSubItemSelectedBackColor;
            public override Color ButtonSelectedGradientMiddle => Style.MenuSubItemSelectedBackColor;
            public override Color ButtonSelectedGradientEnd => Style.MenuSubItemSelectedBackColor;
            /// <summary>
            /// Pressed and checked buttons share the check box color, which differs from the
            /// hovered button color.
            /// </summary>
            public override Color ButtonPressedGradientBegin => Style.CheckBoxSelectedBackColor;
            public override Color ButtonPressedGradientMiddle => Style.CheckBoxSelectedBackColor;
            public override Color ButtonPressedGradientEnd => Style.CheckBoxSelectedBackColor;
            public override Color ButtonCheckedGradientBegin => Style.CheckBoxSelectedBackColor;
            public override Color ButtonCheckedGradientMiddle => Style.CheckBoxSelectedBackColor;
            public override Color ButtonCheckedGradientEnd => Style.CheckBoxSelectedBackColor;
            /// <summary>
            /// Both separator edges use one color, so separators draw as a single-colored line.
            /// </summary>
            public override Color SeparatorDark => Style.SubWindowSplitterColor;
            public override Color SeparatorLight => Style.SubWindowSplitterColor;
        }
    }
}
