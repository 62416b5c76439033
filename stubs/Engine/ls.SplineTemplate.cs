// Stand-in for the engine type ls::SplineTemplate: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct SplineTemplate
    {
        private int m_Id;
    }
}
