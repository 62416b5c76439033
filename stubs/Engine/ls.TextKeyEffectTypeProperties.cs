// Stand-in for the engine type ls::TextKeyEffectTypeProperties: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct TextKeyEffectTypeProperties
    {
        private int m_Id;
    }
}
