// Stand-in for the engine type ls::VisualSetResource: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct VisualSetResource
    {
        private int m_Id;
    }
}
