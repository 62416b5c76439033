using System.Runtime.InteropServices;

// Stand-in for the engine's animation resource (ls::AnimationResource): the resource part lies 4
// bytes in.
namespace ls
{
    [StructLayout(LayoutKind.Explicit)]
    public struct AnimationResource
    {
        [FieldOffset(4)]
        public Resource Resource;
    }
}
