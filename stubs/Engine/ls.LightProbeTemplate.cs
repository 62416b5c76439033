// Stand-in for the engine type ls::LightProbeTemplate: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace ls
{
    public unsafe struct LightProbeTemplate
    {
        private int m_Id;
    }
}
