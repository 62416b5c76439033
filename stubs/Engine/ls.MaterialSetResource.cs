// Stand-in for the engine type ls::MaterialSetResource: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct MaterialSetResource
    {
        private int m_Id;
    }
}
