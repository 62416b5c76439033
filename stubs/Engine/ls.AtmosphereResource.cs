// Stand-in for the engine type ls::AtmosphereResource: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct AtmosphereResource
    {
        private int m_Id;
    }
}
