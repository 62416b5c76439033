// Stand-in for the engine type ls::VisualArray: used by the editor through pointers.
namespace ls
{
    public unsafe struct VisualArray
    {
        private int m_Id;
    }
}
