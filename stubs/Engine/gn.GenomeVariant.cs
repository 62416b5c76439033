// Stand-in for the engine type gn::GenomeVariant: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace gn
{
    public unsafe struct GenomeVariant
    {
        private int m_Id;
    }
}
