// Stand-in for the engine type ls::Atmosphere: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct Atmosphere
    {
        private int m_Id;
    }
}
