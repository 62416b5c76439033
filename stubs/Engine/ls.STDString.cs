// Stand-in for the engine type ls::STDString: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct STDString
    {
        private int m_Id;
    }
}
