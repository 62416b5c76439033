// Stand-in for the engine type ls::SoundEvent: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct SoundEvent
    {
        private int m_Id;
    }
}
