// Stand-in for the engine type ls::EffectArray: used by the editor through pointers.
namespace ls
{
    public unsafe struct EffectArray
    {
        private int m_Id;
    }
}
