using System.Drawing;

namespace EoCUI.Properties
{
    /// <summary>
    /// The images of EoCUI's toolbar buttons (blank placeholders: the art is not part of this
    /// repository).
    /// </summary>
    internal static class Resources
    {
        private static Bitmap s_TEAnalyzer;

        internal static Bitmap TEAnalyzer
        {
            get { return s_TEAnalyzer ?? (s_TEAnalyzer = new Bitmap(16, 16)); }
        }
    }
}
