// Stand-in for the engine type rf::Line: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace rf
{
    public unsafe struct Line
    {
        private int m_Id;
        public int m_RefCount;

        public void DecRef(int count)
        {
            m_RefCount -= count;
        }
    }
}
