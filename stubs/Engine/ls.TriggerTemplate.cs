// Stand-in for the engine type ls::TriggerTemplate: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct TriggerTemplate
    {
        private int m_Id;
    }
}
