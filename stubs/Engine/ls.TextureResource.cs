// Stand-in for the engine type ls::TextureResource: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct TextureResource
    {
        private int m_Id;
    }
}
