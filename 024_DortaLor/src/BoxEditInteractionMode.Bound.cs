using System;
using AlnoTix;

namespace DortaLor
{
    public partial class BoxEditInteractionMode
    {
        /// <summary>
        /// The box's bound in its own axes after the dragged handle moved by the translation: the
        /// bound starts at plus and minus the extents, and each side the handle lies on (a face
        /// one side, an edge two, a corner three) moves with it. L and R stand for the X sides, T
        /// and B for the Y sides.
        /// </summary>
        protected virtual void CalculateLocalBoundLocal(ref EditableObject.Bound bound, BelraLor.Vector3 localTranslation)
        {
            BelraLor.Vector3 extents = m_ShapeGizmo.Extents;
            bound = new EditableObject.Bound();
            bound.Min = new BelraLor.Vector3(-extents.X, -extents.Y, -extents.Z);
            bound.Max = new BelraLor.Vector3(extents.X, extents.Y, extents.Z);

            string handle = m_CurrentEditAxis.ToString();
            if (!handle.EndsWith("FACE") && !handle.EndsWith("EDGE") && !handle.EndsWith("VERTEX"))
                return;

            MoveSide(bound, handle[0], handle.Substring(1, 3) == "pos", localTranslation);
            string corner = handle.Substring(4, handle.Length - 4 - (handle.EndsWith("VERTEX") ? 6 : 4));
            foreach (char side in corner)
            {
                if (side == 'L')
                    MoveSide(bound, 'X', false, localTranslation);
                else if (side == 'R')
                    MoveSide(bound, 'X', true, localTranslation);
                else if (side == 'T')
                    MoveSide(bound, 'Y', true, localTranslation);
                else if (side == 'B')
                    MoveSide(bound, 'Y', false, localTranslation);
            }
        }

        private static void MoveSide(EditableObject.Bound bound, char axis, bool positive, BelraLor.Vector3 translation)
        {
            BelraLor.Vector3 side = positive ? bound.Max : bound.Min;
            if (axis == 'X')
                side.X += translation.X;
            else if (axis == 'Y')
                side.Y += translation.Y;
            else if (axis == 'Z')
                side.Z += translation.Z;
        }
    }
}
