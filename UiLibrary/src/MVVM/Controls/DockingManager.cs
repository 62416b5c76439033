using UiLibrary.MVVM.Styles;

namespace UiLibrary.MVVM.Controls
{
    /// <summary>
    /// Docking manager that starts with the library's docking theme.
    /// </summary>
    public class DockingManager : Xceed.Wpf.AvalonDock.DockingManager
    {
        public DockingManager()
        {
            Theme = new DockingManagerTheme();
        }
    }
}
