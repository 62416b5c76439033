using System.Runtime.InteropServices;

// Stand-in for the engine's visual set resource (ls::VisualSetResource): the resource at the start,
// then the visual last shown in its preview.
namespace ls
{
    [StructLayout(LayoutKind.Explicit)]
    public unsafe struct VisualSetResource
    {
        [FieldOffset(0)]
        public Resource Resource;
        [FieldOffset(8)]
        public STDString mLastUsedPreviewVisual;
    }
}
