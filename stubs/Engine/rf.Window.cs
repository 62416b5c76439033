// Stand-in for the engine type rf::Window: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace rf
{
    public unsafe struct Window
    {
        private int m_Id;
    }
}
