// Stand-in for the engine type ls::LightProbe: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct LightProbe
    {
        private int m_Id;
    }
}
