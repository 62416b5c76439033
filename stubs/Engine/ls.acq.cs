// Stand-in for the engine type ls::acq: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct acq
    {
        private int m_Id;
    }
}
