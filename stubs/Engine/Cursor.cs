// Stand-in for the engine's placement cursor (::Cursor): used by the editor through a pointer.
namespace ls
{
    public struct Cursor
    {
        private int m_Id;
    }
}
