using System.Runtime.InteropServices;

// Stand-in for the engine's physics resource (ls::PhysicsResource): the resource part lies 4 bytes
// in; it keeps whether it was made from a file.
namespace ls
{
    [StructLayout(LayoutKind.Explicit)]
    public struct PhysicsResource
    {
        [FieldOffset(4)]
        public Resource Resource;
        [FieldOffset(8)]
        public bool mCreatedFromFile;
    }
}
