// Stand-in for the engine type ls::ahk: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct ahk
    {
        private int m_Id;
    }
}
