// Stand-in for the engine type ls::IGameObject: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct IGameObject
    {
        private int m_Id;
    }
}
