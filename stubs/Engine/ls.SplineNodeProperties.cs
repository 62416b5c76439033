// Stand-in for the engine type ls::SplineNodeProperties: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct SplineNodeProperties
    {
        private int m_Id;
    }
}
