// Stand-in for the engine type ls::ResourceDependencies: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct ResourceDependencies
    {
        private int m_Id;
    }
}
