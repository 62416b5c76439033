// Stand-in for the engine type ls::EffectResource: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct EffectResource
    {
        private int m_Id;
    }
}
