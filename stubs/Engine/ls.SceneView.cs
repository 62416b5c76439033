// Stand-in for the engine's scene view (ls::SceneView): the view keeps the mode the editor
// sets; it renders nothing.
namespace ls
{
    public unsafe struct SceneView
    {
        private SceneViewMode m_ViewMode;

        public ref SceneViewMode GetSceneViewMode()
        {
            fixed (SceneViewMode* mode = &m_ViewMode)
                return ref *mode;
        }

        public SceneViewMode* GetViewMode()
        {
            fixed (SceneViewMode* mode = &m_ViewMode)
                return mode;
        }
    }
}
