// Stand-in for the engine type ls::kr: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct kr
    {
        private int m_Id;
    }
}
