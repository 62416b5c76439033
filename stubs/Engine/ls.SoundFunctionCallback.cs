// Stand-in for the engine's sound callback object (ls::SoundFunctionCallback): used through a pointer.
namespace ls
{
    public struct SoundFunctionCallback
    {
        private int m_Id;
    }
}
