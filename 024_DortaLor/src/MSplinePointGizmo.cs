using System;

namespace DortaLor
{
    /// <summary>
    /// The gizmo of one point of a spline: the engine shape drawn at the point, in the point's
    /// colour.
    /// </summary>
    public class MSplinePointGizmo : IDisposable
    {
        private unsafe ls.Shape* m_Shape;
        private Vector3f m_Color;
        private bool m_Hidden = true;

        public Vector3f Color
        {
            get { return m_Color; }
        }

        public bool Hidden
        {
            get { return m_Hidden; }
        }

        public unsafe void SetColor(Vector3f* color)
        {
            m_Color = *color;
        }

        public unsafe void Show()
        {
            if (m_Shape == null)
                m_Shape = ls.Globals.Shape_Create(Module1.GetGameRenderView());
            ls.Globals.Shape_SetVisible(m_Shape, true);
            m_Hidden = false;
        }

        public unsafe void Hide()
        {
            if (m_Shape != null)
                ls.Globals.Shape_SetVisible(m_Shape, false);
            m_Hidden = true;
        }

        public unsafe void Destroy()
        {
            m_Shape = null;
            m_Hidden = true;
        }

        public void Dispose()
        {
            Destroy();
        }
    }
}
