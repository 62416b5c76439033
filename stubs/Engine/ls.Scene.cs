// Stand-in for the engine type ls::Scene: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct Scene
    {
        private int m_Id;
    }
}
