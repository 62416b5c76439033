// Stand-in for the engine type ls::TextureMapIconUVEntry: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct TextureMapIconUVEntry
    {
        private int m_Id;
    }
}
