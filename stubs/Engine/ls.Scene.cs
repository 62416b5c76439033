// Stand-in for the engine's scene (ls::Scene): its view mode and renderer; nothing is drawn.
namespace ls
{
    public unsafe struct Scene
    {
        public SceneViewMode mViewMode;
        public Renderer mRenderer;
        public fixed float mClearColor[4];

        /// <summary>
        /// The colour behind everything the scene draws (red, green, blue, alpha from 0 to 1).
        /// </summary>
        public void SetClearColor(float red, float green, float blue, float alpha)
        {
            mClearColor[0] = red;
            mClearColor[1] = green;
            mClearColor[2] = blue;
            mClearColor[3] = alpha;
        }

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
