/*
 * Keeps the state of a translate gizmo: position, rotation, scale and nine native line slots,
 * three for the X, Y and Z axes and two for each of the XY, XZ and YZ planes. Its properties store
 * values without redrawing, and Dispose(true) hands teardown to Destroy.
 */
using BelraLor;
using System;
using AlnoTix;

namespace DortaLor
{
    public partial class MTranslateGizmo : IGizmo, IDisposable
    {
        Matrix3 m_Rotation;
        Vector3 m_Position;
        float m_Scale;
        static uint MAX_LINES;
        static uint VECS_PER_LINE;
        static short m_XLine;
        static short m_YLine;
        static short m_ZLine;
        static short m_XY_XLine;
        static short m_XY_YLine;
        static short m_XZ_XLine;
        static short m_XZ_ZLine;
        static short m_YZ_YLine;
        static short m_YZ_ZLine;

        /// <summary>
        /// Slots 0 to 2 are the single axes and 3 to 8 the plane pairs, so the XZ plane uses slot 5
        /// for its X line and slot 6 for its Z line; MAX_LINES, 9, covers all of them.
        /// </summary>
        static MTranslateGizmo()
        {
            m_YZ_ZLine = 8;
            m_YZ_YLine = 7;
            m_XZ_ZLine = 6;
            m_XZ_XLine = 5;
            m_XY_YLine = 4;
            m_XY_XLine = 3;
            m_ZLine = 2;
            m_YLine = 1;
            m_XLine = 0;
            VECS_PER_LINE = 3;
            MAX_LINES = 9;
        }

        public virtual Vector3 Position
        {
            get { return this.m_Position; }
            set { m_Position = value; }
        }

        public virtual Matrix3 Rotation
        {
            get{ return this.m_Rotation; }
            set { m_Rotation = value; }
        }

        public virtual float Scale
        {
            get { return this.m_Scale; }
            set { m_Scale = value; }
        }

        unsafe private void RemoveLine(rf.Line* line)
        {
            // A null pointer is ignored; otherwise the line is removed from the line manager
            // before it is destructed and freed.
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
        short m_Selected1;
        short m_Selected2;
        unsafe private ls.IGameObject* m_GameObject;
    }
}
