using System.Windows.Forms;

namespace AlnoTix
{
    /// <summary>
    /// The panel the level is rendered in; the part that creates it hands it to
    /// ToolFramework.Viewport.
    /// </summary>
    public class ViewportPanel : UserControl
    {
        private ls.SceneView m_SceneView;

        /// <summary>
        /// The engine's view of the scene shown in the panel (its view mode).
        /// </summary>
        public ref ls.SceneView GetSceneView()
        {
            return ref m_SceneView;
        }
    }
}
