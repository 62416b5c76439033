// Stand-in for the engine type ls::MaterialResource: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct MaterialResource
    {
        private int m_Id;
    }
}
