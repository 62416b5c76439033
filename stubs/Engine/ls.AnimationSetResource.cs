using System.Runtime.InteropServices;

// Stand-in for the engine's animation set resource (ls::AnimationSetResource): the resource at the
// start, then its animation set.
namespace ls
{
    [StructLayout(LayoutKind.Explicit)]
    public struct AnimationSetResource
    {
        [FieldOffset(0)]
        public Resource Resource;
        [FieldOffset(8)]
        public AnimationSet mAnimationSet;
    }
}
