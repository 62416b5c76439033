using System.Windows.Forms;

namespace AlnoTix
{
    /// <summary>
    /// The panel the level is rendered in; the part that creates it hands it to
    /// ToolFramework.Viewport.
    /// </summary>
    public class ViewportPanel : UserControl
    {
    }
}
