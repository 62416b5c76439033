// Stand-in for the engine type ecs::LSAnimationSystem: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ecs
{
    public unsafe struct LSAnimationSystem
    {
        private int m_Id;
    }
}
