// Stand-in for the engine type ls::VisualTemplate: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct VisualTemplate
    {
        private int m_Id;
    }
}
