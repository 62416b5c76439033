/*
 * Scale gizmo state for a render view. It keeps a position, a rotation and a uniform scale, plus
 * identifiers for nine axis and plane-edge lines and up to two selected lines. Disposing it calls
 * Destroy.
 */
using System;
using AlnoTix;

namespace DortaLor
{
    public partial class MScaleGizmo : IGizmo, IDisposable
    {
        #region  Ids
        /// <summary>
        /// Line identifiers 0 to 8: the three axis lines first, then two lines each for the XY, XZ
        /// and YZ plane handles.
        /// </summary>
        static short m_XLine = 0;
        static short m_YLine = 1;
        static short m_ZLine = 2;

        static short m_XY_XLine = 3;
        static short m_XY_YLine = 4;

        static short m_XZ_XLine = 5;
        static short m_XZ_ZLine = 6;

        static short m_YZ_YLine = 7;
        static short m_YZ_ZLine = 8;
        #endregion

        #region Selection Data
        /// <summary>
        /// Both slots start at -1, meaning nothing is selected; together they hold up to two line
        /// identifiers at once.
        /// </summary>
        short m_Selected1 = -1;
        short m_Selected2 = -1;
        #endregion

        #region Managed Types
        AlnoTix.Matrix3 m_Rotation;
        BelraLor.Vector3 m_Position;

        float m_Scale;
        #endregion

        #region Unmanaged Types

        unsafe ls.StandardGameObject* m_GameObject = null;
        unsafe ls.GameRenderView* m_GameRenderView = null;
        #endregion

        #region Constructors

        /// <summary>
        /// Keeps the render view pointer as given and starts at unit scale, identity rotation and
        /// the origin.
        /// </summary>
        public unsafe MScaleGizmo(ls.GameRenderView* renderView)
        {
            m_GameRenderView = renderView;
            m_Scale = 1.0f;
            m_Rotation = AlnoTix.Matrix3.Identity;
            m_Position = BelraLor.Vector3.Zero;
        }

        private void ReleaseResources()
        {
            Destroy();
        }
        #endregion

        #region IGizmo Members

        public virtual BelraLor.Vector3 Position
        {
            get
            {
                return m_Position;
            }
            set { m_Position = value; }
        }

        public virtual AlnoTix.Matrix3 Rotation
        {
            get
            {
                return m_Rotation;
            }
            set { m_Rotation = value; }
        }

        public virtual float Scale
        {
            get
            {
                return m_Scale;
            }
            set { m_Scale = value; }
        }

        /// <summary>
        /// Extents are not tracked: reads return a newly constructed vector and writes are
        /// discarded.
        /// </summary>
        public virtual BelraLor.Vector3 Extents
        {
            get { return new BelraLor.Vector3(); }
            set { }
        }

        public virtual void ShowAxis(EGizmoAxis axis)
        {
        }
        #endregion

        #region IDisposable Members

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Destroy();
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
