// Stand-in for the engine type ls::Trigger: used by the editor through pointers.
namespace ls
{
    public unsafe struct Trigger
    {
        private int m_Id;
    }
}
