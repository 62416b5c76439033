using System.Runtime.InteropServices;

// Stand-in for the engine's loadable resource (ls::DeferredLoadableResource): the resource part
// lies 4 bytes in; it keeps whether it is loaded.
namespace ls
{
    [StructLayout(LayoutKind.Explicit)]
    public struct DeferredLoadableResource
    {
        [FieldOffset(4)]
        public Resource Resource;
        [FieldOffset(8)]
        public bool mLoaded;
    }
}
