// Stand-in for the engine type ls::ace: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct ace
    {
        private int m_Id;
    }
}
