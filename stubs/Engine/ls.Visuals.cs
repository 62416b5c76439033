// Stand-in for the engine type ls::Visuals: used by the editor through pointers.
namespace ls
{
    public unsafe struct Visuals
    {
        private int m_Id;
    }
}
