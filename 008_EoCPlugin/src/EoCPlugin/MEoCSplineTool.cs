using DortaLor;
using AlnoTix;

namespace EoCPlugin
{
    /// <summary>
    /// Spline tool of the plugin.
    /// </summary>
    public sealed class MEoCSplineTool : MSplineTool
    {
        /// <summary>
        /// Singleton instance of the spline tool.
        /// </summary>
        public static readonly MEoCSplineTool EocInstance = new MEoCSplineTool();

        /// <summary>
        /// Creates the spline tool and registers it as the current spline tool.
        /// </summary>
        public MEoCSplineTool()
        {
            // The static instance is created when the class is first used and replaces
            // MSplineTool.Instance; creating another instance later also replaces it.
            MSplineTool.Instance = this;
        }
    }
}
