// Stand-in for the engine type ls::AnimationSetResource: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct AnimationSetResource
    {
        private int m_Id;
    }
}
