/*
 * Draws a selection gizmo as three native lines, one each for the X, Y and Z axes, held in an
 * unmanaged array. Setting Position or Scale, or calling Rotate, redraws them through UpdateLines.
 * Hide and Show pass each line to the line manager's KillLine or AddLine and track the Hidden
 * flag. Destroy frees the lines, and Dispose(true) calls it. PickAxis returns -1 as an EGizmoAxis,
 * and HighlightAxis does nothing.
 */
using BelraLor;
using System;
using AlnoTix;

namespace DortaLor
{
    public partial class MSelectGizmo : IGizmo, IDisposable
    {
        /// <summary>
        /// Slots 0, 1 and 2 of m_Lines hold the X, Y and Z lines, so MAX_LINES is 3; VECS_PER_LINE
        /// is also set to 3.
        /// </summary>
        static MSelectGizmo()
        {
            m_ZLine = 2;
            m_YLine = 1;
            m_XLine = 0;
            VECS_PER_LINE = 3;
            MAX_LINES = 3;
        }

        public virtual Vector3 Position
        {
            set
            {
                this.m_Position = value;
                this.UpdateLines();
            }
            get
            {
                return this.m_Position;
            }
        }

        public virtual Matrix3 Rotation
        {
            set
            {
                // Unlike the Position and Scale setters, this stores the matrix without calling
                // UpdateLines, so the lines are not redrawn here.
                this.m_Rotation = value;
            }
            get
            {
                return this.m_Rotation;
            }
        }

        public virtual float Scale
        {
            set
            {
                this.m_Scale = value;
                this.UpdateLines();
            }
            get
            {
                return this.m_Scale;
            }
        }

        public virtual bool Hidden
        { get { return this.m_Hidden; } }

        unsafe public virtual void Hide()
        {
            rf.LineMan* pLineMan = LSFrameworkInstances.GetLineManager();

            for (int i = 0; i < MAX_LINES; i++)
            {
                // Hide does not free the lines, so Show can add the same pointers back.
                LSFrameworkInstances.KillLine(pLineMan, *(m_Lines + i));
            }

            m_Hidden = true;
        }

        unsafe public virtual void Show()
        {
            rf.LineMan* pLineMan = LSFrameworkInstances.GetLineManager();

            for (int i = 0; i < MAX_LINES; i++)
            {
                LSFrameworkInstances.AddLine( pLineMan, *(m_Lines + i) );
            }

            m_Hidden = false;
        }

        unsafe public virtual void Destroy()
        {
            m_Hidden = true;

            // Each non-null slot is killed, destructed and deallocated, then set to null, so a
            // repeated Destroy or Dispose skips lines already freed.
            for (int i = 0; i < MAX_LINES; i++)
            {
                rf.Line* temp = *(m_Lines + i);
                if (0 != (int)temp)
                {
                    LSFrameworkInstances.KillLine(LSFrameworkInstances.GetLineManager(), temp);
                    LSFrameworkInstances.LineDestructor(temp);
                    LSFrameworkInstances.Dealloc((void*)temp, 40u);
                }

                *(m_Lines + i) = (rf.Line*)0;
            }
        }

        public virtual void Rotate(Matrix3 rot)
        {
            // Pre-multiplying applies rot after the current rotation; swapping the operands would
            // in general give a different orientation.
            m_Rotation = rot * m_Rotation;
            this.UpdateLines();
        }

        public virtual EGizmoAxis PickAxis(Ray ray)
        {
            return unchecked((AlnoTix.EGizmoAxis)(-1));
        }

        public virtual void HighlightAxis(EGizmoAxis axis, bool highlight)
        {
        }

        unsafe private void RemoveLine(rf.Line* line)
        {
            if (0 != (int)line)
            {
                LSFrameworkInstances.KillLine(LSFrameworkInstances.GetLineManager(), line);
                LSFrameworkInstances.LineDestructor(line);
                LSFrameworkInstances.Dealloc((void*)line, 40u);
            }
        }

        protected virtual void Dispose(bool b)
        {
            if (b)
            {
                this.Destroy();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        unsafe private rf.Line** m_Lines;
        unsafe dq* m_LinePoints;
        Matrix3 m_Rotation;
        Vector3 m_Position;
        float m_Scale;
        static uint MAX_LINES;
        static uint VECS_PER_LINE;
        static short m_XLine;
        static short m_YLine;
        static short m_ZLine;
        bool m_Hidden;
    }
}
