// Stand-in for the engine type ls::LineShape: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct LineShape
    {
        private int m_Id;
    }
}
