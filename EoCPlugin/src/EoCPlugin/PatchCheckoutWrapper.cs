using System.Collections.Generic;
using BelraLor;

namespace EoCPlugin
{
    /// <summary>
    /// A terrain patch waiting to be checked out: the terrain it belongs to and the files (patch,
    /// editor data, physics) to check out for it.
    /// </summary>
    public unsafe class PatchCheckoutWrapper
    {
        private readonly MTerrainTemplate m_Terrain;
        private readonly List<Path> m_Files;
        private readonly ls.TerrainPatch* m_Patch;

        public PatchCheckoutWrapper(MTerrainTemplate terrain, List<Path> files, ls.TerrainPatch* patch)
        {
            m_Terrain = terrain;
            m_Files = files;
            m_Patch = patch;
        }

        public MTerrainTemplate Terrain
        {
            get { return m_Terrain; }
        }

        public List<Path> Files
        {
            get { return m_Files; }
        }

        public ls.TerrainPatch* Patch
        {
            get { return m_Patch; }
        }
    }
}
