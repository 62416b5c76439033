/*
 * Fixes the current style to the dark style and assigns one renderer to every ToolStrip nested
 * under a control, depth-first.
 */
using System.Windows.Forms;

namespace UiLibrary.Styles
{
    public static class StyleManager
    {
        public static IStyle CurrentStyle => DarkStyle.Instance;

        public static void SetToolstripRendererRecursive(Control control, ToolStripRenderer tsRenderer)
        {

            if (control == null)
            {
                return;
            }

            // Only descendants are set; a ToolStrip passed as the root keeps its renderer.
            foreach (Control child in control.Controls)
            {
                var toolStrip = child as ToolStrip;
                if (toolStrip != null)
                {
                    toolStrip.Renderer = tsRenderer;
                }

                SetToolstripRendererRecursive(child, tsRenderer);
            }
        }
    }
}
