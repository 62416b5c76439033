using System.Runtime.InteropServices;

// Stand-in for the engine's visual resource (ls::VisualResource): the resource part lies 4 bytes
// into the object, as the editor's code expects.
namespace ls
{
    [StructLayout(LayoutKind.Explicit)]
    public struct VisualResource
    {
        [FieldOffset(4)]
        public Resource Resource;
    }
}
