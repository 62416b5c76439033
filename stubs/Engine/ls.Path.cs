// Stand-in for the engine type ls::Path: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct Path
    {
        private int m_Id;
    }
}
