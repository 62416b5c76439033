/*
 * A colour table for context menus that takes its colours from StyleManager's current style. Each
 * property reads CurrentStyle on every access, so a style change takes effect the next time the
 * renderer asks for a colour, without rebuilding the table.
 */
#region Using Directives

using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using UiLibrary.Styles;

#endregion

namespace Genome.AnimEditor.Menus
{
    internal class ContextMenuColorTable : ProfessionalColorTable
    {
        public override Color MenuBorder => StyleManager.CurrentStyle.MenuBorderColor;
        public override Color MenuItemBorder => StyleManager.CurrentStyle.ToolStripButtonBorderColor;
        public override Color MenuItemSelected => StyleManager.CurrentStyle.MenuSubItemSelectedBackColor;

        public override Color ImageMarginGradientBegin => StyleManager.CurrentStyle.SubWindowListBackColor;
        /// <summary>
        /// Middle and end repeat the begin colour, so the image margin is painted as one flat
        /// colour.
        /// </summary>
        public override Color ImageMarginGradientMiddle => ImageMarginGradientBegin;
        public override Color ImageMarginGradientEnd => ImageMarginGradientBegin;

        public override Color ToolStripDropDownBackground => StyleManager.CurrentStyle.SubWindowListBackColor;
    }
}
