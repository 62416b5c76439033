using System;
using System.Runtime.InteropServices;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    public partial class MSelectGizmo
    {
        /// <summary>
        /// Three axis lines at the origin, unit scale, not rotated and hidden until shown.
        /// </summary>
        public unsafe MSelectGizmo()
        {
            m_Rotation = Matrix3.Identity;
            m_Position = new Vector3(0.0f, 0.0f, 0.0f);
            m_Scale = 1.0f;
            m_Hidden = true;
            m_Lines = (rf.Line**)Marshal.AllocHGlobal(IntPtr.Size * (int)MAX_LINES);
            m_LinePoints = (dq*)Marshal.AllocHGlobal(sizeof(dq) * (int)MAX_LINES);
            for (int i = 0; i < MAX_LINES; i++)
            {
                rf.Line* line = (rf.Line*)Marshal.AllocHGlobal(40);
                *line = new rf.Line();
                *(m_Lines + i) = line;
            }
            UpdateLines();
        }

        /// <summary>
        /// Each axis line runs from the position along the rotated axis, as long as the scale.
        /// </summary>
        private unsafe void UpdateLines()
        {
            if (m_Lines == null)
                return;
            WriteAxisLine(m_XLine, new Vector3(1.0f, 0.0f, 0.0f));
            WriteAxisLine(m_YLine, new Vector3(0.0f, 1.0f, 0.0f));
            WriteAxisLine(m_ZLine, new Vector3(0.0f, 0.0f, 1.0f));
        }

        private unsafe void WriteAxisLine(short slot, Vector3 axis)
        {
            Vector3 end = m_Position + m_Rotation.Mul(axis) * m_Scale;
            dq* points = m_LinePoints + slot;
            points->p0 = new Vector3f { x = m_Position.X, y = m_Position.Y, z = m_Position.Z };
            points->p1 = new Vector3f { x = end.X, y = end.Y, z = end.Z };
        }

        /// <summary>
        /// The two ends of an axis line (0 = X, 1 = Y, 2 = Z).
        /// </summary>
        public unsafe dq GetLinePoints(int axis)
        {
            return *(m_LinePoints + axis);
        }
    }
}
