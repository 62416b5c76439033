// Stand-in for the engine type ls::PointLights: used by the editor through pointers.
namespace ls
{
    public unsafe struct PointLights
    {
        private int m_Id;
    }
}
