// Stand-in for the engine's game object handle (namespace ls).
namespace ls
{
    public struct ObjectHandle
    {
        public ulong Handle;
    }
}
