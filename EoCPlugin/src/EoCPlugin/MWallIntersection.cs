using System;

namespace EoCPlugin
{
    /// <summary>
    /// A point of a wall construction where walls meet.
    /// </summary>
    public class MWallIntersection : MWallBaseComponent
    {
        private readonly MWallConstruction m_ParentConstruction;

        public MWallIntersection(MWallConstruction parentConstruction, Guid guid)
            : base(guid)
        {
            m_ParentConstruction = parentConstruction;
        }

        public MWallConstruction GetParentConstruction()
        {
            return m_ParentConstruction;
        }
    }
}
