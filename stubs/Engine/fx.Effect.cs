// Stand-in for the engine type fx::Effect: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace fx
{
    public unsafe struct Effect
    {
        private int m_Id;
    }
}
