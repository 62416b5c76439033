// Stand-in for the engine type ls::aof: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct aof
    {
        private int m_Id;
    }
}
