// Stand-in for the engine type ls::Animation: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct Animation
    {
        private int m_Id;
    }
}
