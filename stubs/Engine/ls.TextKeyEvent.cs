// Stand-in for the engine type ls::TextKeyEvent: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct TextKeyEvent
    {
        private int m_Id;
    }
}
