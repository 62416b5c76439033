// Stand-in for the engine type ls::StandardGameObject: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct StandardGameObject
    {
        private int m_Id;
    }
}
