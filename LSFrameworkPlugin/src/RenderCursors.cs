/*
 * Cursor shapes drawn in the view. A base class holds a size and abstract methods to update points
 * from a ray caster and to set and get the position. Circle and square cursors add native line
 * objects and point buffers for the outline, fill and cross. Disposing either cursor calls
 * ReleaseResources.
 */
using System;
using System.Drawing;
using AlnoTix;

namespace DortaLor
{
    public abstract class RenderCursorBase
    {
        /// <summary>
        /// Shared size, defaulting to 1; the circle treats it as a diameter.
        /// </summary>
        private float m_Size = 1.0F;

        public float Size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        public abstract void UpdatePoints(IRayCaster man);

        public abstract void SetPosition(BelraLor.Vector3 pos);
        public abstract BelraLor.Vector3 GetPosition();
    }

    public partial class RenderCursorCircle : RenderCursorBase, IDisposable
    {
        public float Radius
        {
            // Radius is half of Size in both directions: setting Radius 3 stores Size 6, and Size
            // 1 reads back as Radius 0.5.
            get { return Size * 0.5f; }
            set { Size = value * 2.0f; }
        }

        protected ushort m_Subdivisions;

        #region Unmanaged Types

        protected unsafe rf.Line* m_CursorLine;
        protected unsafe rf.Line* m_CursorFill;
        protected unsafe rf.Line* m_CrossLine;
        /// <summary>
        /// Native point buffers kept alongside the three lines; disposing the cursor goes through
        /// ReleaseResources.
        /// </summary>
        protected unsafe Vector3f* m_CursorPoints;
        protected unsafe Vector3f* m_CursorFillPoints;
        protected unsafe Vector3f* m_CrossPoints;
        protected unsafe Vector3f* m_Position;
        #endregion

        #region IDisposable Members

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseResources();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }

    public partial class RenderCursorSquare : RenderCursorBase, IDisposable
    {
        protected ushort m_Subdivisions;

        #region Unmanaged Types

        protected unsafe rf.Line* m_CursorLine;
        protected unsafe rf.Line* m_CursorFill;
        protected unsafe rf.Line* m_CrossLine;
        protected unsafe Vector3f* m_CursorPoints;
        protected unsafe Vector3f* m_CursorFillPoints;
        protected unsafe Vector3f* m_CrossPoints;
        protected unsafe Vector3f* m_Position;
        #endregion

        #region IDisposable Members

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseResources();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
