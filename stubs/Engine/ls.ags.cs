// Stand-in for the engine type ls::ags: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct ags
    {
        private int m_Id;
    }
}
