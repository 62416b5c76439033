using System.Collections.Generic;
using AlnoTix;

namespace EoCPlugin
{
    public partial class MWallManager
    {
        /// <summary>
        /// Selects the piece or intersection that the constructions' gizmos show first along the
        /// ray (its construction becomes the selected one) as the select mode selects objects:
        /// alone, or with toggle (Ctrl held) added to the selection or taken from it; a ray that
        /// meets none clears the selection.
        /// </summary>
        public virtual void SelectPicked(Ray ray, bool toggle)
        {
            MWallBaseComponent picked = null;
            float nearest = float.MaxValue, distance;
            foreach (MWallConstruction construction in Objects.Values)
            {
                System.Guid guid = construction.PickGizmo(ray, out distance);
                if (guid != System.Guid.Empty && distance < nearest)
                {
                    // Of this construction: one placed from the same template has parts of the
                    // same ids.
                    picked = construction.Lookup(guid);
                    nearest = distance;
                }
            }

            if (!toggle || picked == null)
            {
                ClearSelectedWallPieces();
                ClearSelectedIntersections();
            }
            MWallPiece piece = picked as MWallPiece;
            MWallIntersection intersection = picked as MWallIntersection;
            if (piece != null && toggle && piece.IsSelected)
                DeselectWallPiece(piece);
            else if (piece != null)
                AddSelectedWallPiece(piece);
            else if (intersection != null && toggle && intersection.IsSelected)
                DeselectIntersection(intersection);
            else if (intersection != null)
                AddSelectedIntersection(intersection);
        }

        private MWallConstruction m_SelectedWallConstruction;

        private List<MWallIntersection> m_SelectedWallIntersections;
    }
}
