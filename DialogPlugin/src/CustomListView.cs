using System.Windows.Forms;

namespace AlreRio
{
    /// <summary>
    /// The result list of the search and validation windows: a double-buffered list view, so the
    /// virtual-mode lists don't flicker while they fill.
    /// </summary>
    public class CustomListView : ListView
    {
        public CustomListView()
        {
            DoubleBuffered = true;
            FullRowSelect = true;
        }
    }
}
