// Stand-in for the engine type ls::ShapeManager: used by the editor through pointers.
namespace ls
{
    public unsafe struct ShapeManager
    {
        private int m_Id;
    }
}
