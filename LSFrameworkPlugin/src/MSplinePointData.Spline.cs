using System;
using System.Runtime.InteropServices;
using AlnoTix;

namespace DortaLor
{
    /// <summary>
    /// A copy of one point of a spline (its index and node properties), so the point can be taken
    /// out of the spline and put back at the same place.
    /// </summary>
    public sealed partial class MSplinePointData
    {
        public unsafe MSplinePointData(MSpline spline, MSplinePoint point)
        {
            if (spline == null) throw new ArgumentNullException("spline");
            if (point == null) throw new ArgumentNullException("point");

            m_SplineGuid = spline.GUID;
            m_Index = point.Index;
            m_Props = (ls.SplineNodeProperties*)Marshal.AllocHGlobal(sizeof(ls.SplineNodeProperties));
            *m_Props = *spline.GetSplineTemplate()->Nodes.Items[m_Index];
        }

        private MSpline Spline
        {
            get { return EntityRegistry.Instance.GetObject(m_SplineGuid) as MSpline; }
        }

        public unsafe void AddToSpline()
        {
            MSpline spline = Spline;
            if (spline != null)
                spline.InsertSplinePoint(m_Index, m_Props);
        }

        public void RemoveFromSpline()
        {
            MSpline spline = Spline;
            if (spline != null)
                spline.RemoveSplinePoint(m_Index);
        }
    }
}
