using System.Collections.Generic;

namespace EoCPlugin
{
    public partial class MWallManager
    {
        private MWallConstruction m_SelectedWallConstruction;

        private List<MWallIntersection> m_SelectedWallIntersections;
    }
}
