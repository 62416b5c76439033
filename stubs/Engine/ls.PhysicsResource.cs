// Stand-in for the engine type ls::PhysicsResource: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct PhysicsResource
    {
        private int m_Id;
    }
}
