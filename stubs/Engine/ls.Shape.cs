// Stand-in for the engine type ls::Shape: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct Shape
    {
        private int m_Id;
    }
}
