using System.Drawing;
using System.Windows.Forms;

namespace UiLibrary.Controls
{
    /// <summary>
    /// Tool strip button that shows only its image, unscaled.
    /// </summary>
    public class ToolStripImageButton : ToolStripButton
    {
        public ToolStripImageButton(Image image)
            : base(image)
        {
            DisplayStyle = ToolStripItemDisplayStyle.Image;
            ImageScaling = ToolStripItemImageScaling.None;
        }
    }
}
