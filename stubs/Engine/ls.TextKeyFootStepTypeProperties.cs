// Stand-in for the engine type ls::TextKeyFootStepTypeProperties: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct TextKeyFootStepTypeProperties
    {
        private int m_Id;
    }
}
