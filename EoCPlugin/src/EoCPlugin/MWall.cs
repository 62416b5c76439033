/*
 * Groups the pieces of one wall with its construction. AddPiece creates each piece with this wall
 * as its parent, so a piece can reach its wall.
 */
using System;
using System.Collections.Generic;

namespace EoCPlugin
{
    /// <summary>
    /// A wall of a construction: the pieces it is made of.
    /// </summary>
    public class MWall
    {
        private readonly MWallConstruction m_Parent;
        private readonly List<MWallPiece> m_Pieces = new List<MWallPiece>();

        public MWall(MWallConstruction parent)
        {
            m_Parent = parent;
        }

        public MWallConstruction GetParent()
        {
            return m_Parent;
        }

        public List<MWallPiece> GetPieces()
        {
            // The wall's own list is returned, so changes made through it change the wall.
            return m_Pieces;
        }

        public MWallPiece AddPiece(Guid guid)
        {
            MWallPiece piece = new MWallPiece(this, guid);
            m_Pieces.Add(piece);
            return piece;
        }
    }
}
