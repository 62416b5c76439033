// Stand-in for the engine type ls::ITerrainPhysics: used by the editor through pointers.
namespace ls
{
    public unsafe struct ITerrainPhysics
    {
        private int m_Id;
    }
}
