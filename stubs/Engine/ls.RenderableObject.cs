// Stand-in for the engine type ls::RenderableObject: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct RenderableObject
    {
        private int m_Id;
    }
}
