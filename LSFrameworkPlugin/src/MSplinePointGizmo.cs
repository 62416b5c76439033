/*
 * Controls whether one spline point's engine shape is visible. The first Show creates the shape,
 * later calls toggle it, and m_ShapeHidden records the result of the most recent Show, Hide or
 * Destroy.
 */
using System;

namespace DortaLor
{
    /// <summary>
    /// The gizmo of one point of a spline: the engine shape drawn at the point, in the point's
    /// colour.
    /// </summary>
    public class MSplinePointGizmo : MEntityGizmo
    {
        private unsafe ls.Shape* m_Shape;
        private Vector3f m_Color;
        private bool m_ShapeHidden = true;

        public MSplinePointGizmo(AlnoTix.Entity entity)
            : base(entity)
        {
        }

        public override EGizmoType GizmoType
        {
            get { return EGizmoType.eGizmoType_Spline; }
        }

        public Vector3f Color
        {
            get { return m_Color; }
        }

        public bool ShapeHidden
        {
            get { return m_ShapeHidden; }
        }

        public unsafe void SetColor(Vector3f* color)
        {
            // The colour is copied out of the pointer, so later changes to the caller's vector do
            // not reach this gizmo.
            m_Color = *color;
        }

        public override unsafe void Show()
        {
            // The shape is created only while the pointer is null, so repeated Show calls reuse
            // the same shape.
            if (m_Shape == null)
                m_Shape = ls.Globals.Shape_Create(Module1.GetGameRenderView());
            ls.Globals.Shape_SetVisible(m_Shape, true);
            m_ShapeHidden = false;
        }

        public override unsafe void Hide()
        {
            if (m_Shape != null)
                ls.Globals.Shape_SetVisible(m_Shape, false);
            m_ShapeHidden = true;
        }

        public override unsafe void Destroy()
        {
            // Destroy only drops the pointer and marks the shape hidden, so a later Show creates a
            // new shape.
            m_Shape = null;
            m_ShapeHidden = true;
        }
    }
}
