using System;
using AlnoTix;

namespace DortaLor
{
    /// <summary>
    /// The kinds of shape edit modes, by the shape type of the objects they edit.
    /// </summary>
    public enum EShapeInteractionModeType
    {
        Box = 1,
        Sphere = 2,
        Cylinder = 4,
        TerrainSize = 5,
    }

    /// <summary>
    /// The box's handles named by the sides they lie on; each stands for the gizmo axis the box
    /// edit mode places the edit gizmo at.
    /// </summary>
    public static class EditAxis
    {
        public static class E_EditAxis
        {
            public const EGizmoAxis PosX = EGizmoAxis.Sphere_TopEast;
            public const EGizmoAxis NegX = EGizmoAxis.Sphere_TopWest;
            public const EGizmoAxis PosY = EGizmoAxis.Sphere_TopNorth;
            public const EGizmoAxis NegY = EGizmoAxis.Sphere_TopSouth;
            public const EGizmoAxis PosZ = EGizmoAxis.Sphere_DownEast;
            public const EGizmoAxis NegZ = EGizmoAxis.Sphere_DownWest;
            public const EGizmoAxis PosXPosZ = EGizmoAxis.Sphere_DownNorthEast;
            public const EGizmoAxis NegXPosZ = EGizmoAxis.Sphere_DownNorthWest;
            public const EGizmoAxis PosZNegX = EGizmoAxis.Sphere_DownTopEast;
            public const EGizmoAxis NegXNegZ = EGizmoAxis.Sphere_DownTopWest;
        }
    }

    public partial class BoxEditInteractionMode
    {
        /// <summary>
        /// The shape gizmo is a box here.
        /// </summary>
        protected new MBoxGizmo m_ShapeGizmo
        {
            get { return (MBoxGizmo)base.m_ShapeGizmo; }
        }

        /// <summary>
        /// Brings the box and its edit handle back in line with the selection after an edit.
        /// </summary>
        protected virtual void CheckShape()
        {
            SelectionSet selection = SelectionManager.Instance.CurrentSelection;
            if (selection == null || !SelectionManager.Instance.HasSelectedObject || !selection.IsAttachedToScene)
                return;
            m_ShapeGizmo.Extents = selection.Size / 2;
            m_ShapeGizmo.Position = selection.Position;
            UpdateEditGizmoTransform();
        }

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
