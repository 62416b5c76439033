// Stand-in for the engine type ls::SoundObject: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct SoundObject
    {
        private int m_Id;
    }
}
