// Stand-in for the engine type ls::MeshProxyResource: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct MeshProxyResource
    {
        private int m_Id;
    }
}
