// Stand-in for the engine type ls::lu: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct lu
    {
        private int m_Id;
    }
}
