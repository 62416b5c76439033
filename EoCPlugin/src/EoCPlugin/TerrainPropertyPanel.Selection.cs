/*
 * Adds the panel's field for the terrain it currently shows.
 */
namespace EoCPlugin
{
    public partial class TerrainPropertyPanel
    {
        private MTerrainTemplate m_SelectedObject;
    }
}
