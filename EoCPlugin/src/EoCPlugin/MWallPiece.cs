/*
 * A wall segment whose base holds the given GUID and which keeps the wall it was created with.
 */
using System;

namespace EoCPlugin
{
    /// <summary>
    /// One segment of a wall.
    /// </summary>
    public class MWallPiece : MWallBaseComponent
    {
        private readonly MWall m_ParentWall;

        public MWallPiece(MWall parentWall, Guid guid)
            : base(guid)
        {
            m_ParentWall = parentWall;
        }

        public MWall GetParentWall()
        {
            return m_ParentWall;
        }
    }
}
