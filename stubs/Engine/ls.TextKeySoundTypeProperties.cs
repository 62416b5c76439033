// Stand-in for the engine type ls::TextKeySoundTypeProperties: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct TextKeySoundTypeProperties
    {
        private int m_Id;
    }
}
