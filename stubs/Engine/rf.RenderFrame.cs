// Stand-in for the engine type rf::RenderFrame: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace rf
{
    public unsafe struct RenderFrame
    {
        private int m_Id;
    }
}
