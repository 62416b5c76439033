// Stand-in for the engine type ls::VisualSystem: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct VisualSystem
    {
        private int m_Id;
    }
}
