// Stand-in for the engine type ls::AnimationResource: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct AnimationResource
    {
        private int m_Id;
    }
}
