// Stand-in for the engine type ls::SoundResource: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct SoundResource
    {
        private int m_Id;
    }
}
