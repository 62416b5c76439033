// Stand-in for the engine type ls::InstanceBatch: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct InstanceBatch
    {
        private int m_Id;
    }
}
