// Stand-in for the engine type ls::EffectsManager: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct EffectsManager
    {
        private int m_Id;
    }
}
