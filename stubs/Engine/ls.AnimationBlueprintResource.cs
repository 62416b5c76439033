// Stand-in for the engine type ls::AnimationBlueprintResource: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct AnimationBlueprintResource
    {
        private int m_Id;
    }
}
