// Stand-in for the engine's sound manager (ls::SoundManager): used by the editor through a pointer;
// no sound is played.
namespace ls
{
    public struct SoundManager
    {
        private int m_Id;
    }
}
