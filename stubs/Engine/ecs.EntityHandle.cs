// Stand-in for the engine type ecs::EntityHandle: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ecs
{
    public unsafe struct EntityHandle
    {
        private int m_Id;
    }
}
