// Stand-in for the engine type ls::DeferredLoadableResource: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct DeferredLoadableResource
    {
        private int m_Id;
    }
}
