// Stand-in for the engine type ecs::EntityWorld: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ecs
{
    public unsafe struct EntityWorld
    {
        private int m_Id;
    }
}
