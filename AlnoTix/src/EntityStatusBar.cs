using System.Windows.Forms;

namespace AlnoTix
{
    /// <summary>
    /// Status strip of the render window; the framework enables it only while the game is paused.
    /// </summary>
    public class EntityStatusBar : StatusStrip
    {
    }
}
