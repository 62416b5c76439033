// Stand-in for the engine's scene (ls::Scene): its view mode and renderer; nothing is drawn.
namespace ls
{
    public unsafe struct Scene
    {
        public SceneViewMode mViewMode;
        public Renderer mRenderer;

        public SceneViewMode* GetViewMode()
        {
            fixed (SceneViewMode* viewMode = &mViewMode)
            {
                return viewMode;
            }
        }

        public Renderer* GetRenderer()
        {
            fixed (Renderer* renderer = &mRenderer)
            {
                return renderer;
            }
        }
    }

    public unsafe struct Renderer
    {
        public PostProcessManager mPostProcessManager;

        public PostProcessManager* GetPostProcessManager()
        {
            fixed (PostProcessManager* manager = &mPostProcessManager)
            {
                return manager;
            }
        }
    }

    public struct PostProcessManager
    {
        public bool mBloom;

        public void SetBloomState(bool bloom)
        {
            mBloom = bloom;
        }
    }
}
