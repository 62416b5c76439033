// Stand-in for the engine type ls::Visual: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct Visual
    {
        private int m_Id;
    }
}
