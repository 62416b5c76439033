using System;
using AlnoTix;

namespace DortaLor
{
    public sealed partial class MSplineGizmo
    {
        private static Vector3f s_PointColor = new Vector3f { x = 1.0f, y = 1.0f, z = 1.0f };
        private static Vector3f s_HighlightColor = new Vector3f { x = 1.0f, y = 1.0f, z = 0.0f };

        /// <summary>
        /// The spline this gizmo draws.
        /// </summary>
        public MSpline Parent
        {
            get { return m_Entity as MSpline; }
        }

        /// <summary>
        /// Adds a point for the spline node at that index; the points after it are renumbered.
        /// </summary>
        public void AddPoint(ulong index, Guid splineGuid)
        {
            MSplinePoint point = new MSplinePoint(this, index, splineGuid);
            int listIndex = (int)Math.Min(index, (ulong)m_PointSplines.Count);
            m_PointSplines.Insert(listIndex, point);
            for (int i = listIndex + 1; i < m_PointSplines.Count; ++i)
                m_PointSplines[i].SetIndex((ulong)i);
            if (!Hidden)
                point.ShowGizmo();
            RefreshLine();
        }

        /// <summary>
        /// Redraws the line through the points, unless the line is locked while points are added.
        /// </summary>
        public unsafe void RefreshLine()
        {
            if (m_LineLocked)
                return;
            if (m_Line == null && m_PointSplines.Count > 1)
                m_Line = ls.Globals.Shape_Create(Module1.GetGameRenderView());
            if (m_Line != null)
                ls.Globals.Shape_SetVisible(m_Line, !Hidden && m_PointSplines.Count > 1);
            for (int i = 0; i < m_PointSplines.Count; ++i)
            {
                Vector3f color = (i == m_Highlight1 || i == m_Highlight2) ? s_HighlightColor : s_PointColor;
                SetColor(i, &color);
            }
        }

        /// <summary>
        /// Highlights the two points between which a new point would go.
        /// </summary>
        public void HighlightClosest(int first, int second)
        {
            m_Highlight1 = first;
            m_Highlight2 = second;
            RefreshLine();
        }

        public void RemoveHighlights()
        {
            m_Highlight1 = -1;
            m_Highlight2 = -1;
            RefreshLine();
        }
    }
}
