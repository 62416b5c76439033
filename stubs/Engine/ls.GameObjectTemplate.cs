// Stand-in for the engine type ls::GameObjectTemplate: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct GameObjectTemplate
    {
        private int m_Id;
    }
}
