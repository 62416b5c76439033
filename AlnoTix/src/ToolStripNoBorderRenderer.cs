/*
 * Draws tool strips in the system style but with no border.
 */
using System.Windows.Forms;

namespace AlnoTix
{
    public class ToolStripNoBorderRenderer : ToolStripSystemRenderer
    {
        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
        }
    }
}
