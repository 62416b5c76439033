// Stand-in for the engine type ls::SplineComponent: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct SplineComponent
    {
        private int m_Id;
    }
}
