// Stand-in for the engine's animation set (ls::AnimationSet): used by the editor through a pointer.
namespace ls
{
    public struct AnimationSet
    {
        private int m_Id;
    }
}
