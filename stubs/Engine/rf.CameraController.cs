// Stand-in for the render framework's camera (rf::CameraController): keeps its projection and
// where it looks from; nothing is rendered.
namespace rf
{
    public unsafe struct CameraController
    {
        public float mFovy;
        public float mAspectRatio;
        public bool mOrthographic;
        public float mOrthoLeft, mOrthoRight, mOrthoTop, mOrthoBottom;
        public float mFar;
        public ls.Vector3 mPosition;
        public ls.Vector3 mTarget;
    }
}
