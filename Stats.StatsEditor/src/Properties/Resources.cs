using System.Drawing;

namespace Stats.StatsEditor.Properties
{
    /// <summary>
    /// The stats editor's resources: its toolbar image (a blank placeholder: the art is not part of
    /// this repository) and the editor config written on first start (window state only, so the
    /// docking manager keeps the layout its view defines).
    /// </summary>
    internal static class Resources
    {
        private static Bitmap s_StatsEditor;

        internal static Bitmap StatsEditor
        {
            get { return s_StatsEditor ?? (s_StatsEditor = new Bitmap(16, 16)); }
        }

        internal static string DefaultConfigFileContent
        {
            get { return "<root><window_state state=\"Normal\" height=\"-1\" width=\"-1\" /></root>"; }
        }
    }
}
