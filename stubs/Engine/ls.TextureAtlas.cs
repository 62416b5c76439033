// Stand-in for the engine type ls::TextureAtlas: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct TextureAtlas
    {
        private int m_Id;
    }
}
