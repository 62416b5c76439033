// Stand-in for the render framework's render frame (rf::RenderFrame): a window's view of a scene
// through a camera; it keeps whether it draws. Nothing is drawn.
namespace rf
{
    public unsafe struct RenderFrame
    {
        public bool mEnabled;
        public int mFrameId;
        public Window* mWindow;
        public CameraController* mCamera;
        public ls.Scene* mScene;
    }
}
