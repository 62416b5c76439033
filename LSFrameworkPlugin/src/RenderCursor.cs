using BelraLor;
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Design;

using AlnoTix;


namespace DortaLor
{
    /// <summary>
    /// Native three-component float vector.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    public struct Vec3
    {
        /// <summary>
        /// The three floats are laid out in order with no padding, matching the declared 12-byte
        /// size of the native vector.
        /// </summary>
        public float X;
        public float Y;
        public float Z;
    }

    /// <summary>
    /// The RenderCursor is used to render a cylinder.
    /// </summary>
    public partial class RenderCursor : IDisposable
    {
        // Number of subdivisions
        protected ushort m_Subdivisions;

        // Pointers to 3d-primitives
        unsafe protected rf.Line *			m_CursorLine;
        unsafe protected rf.Line *			m_CursorFill;
        unsafe protected rf.Line *			m_CrossLine;

        // Pointers to the points vs the below circles
        unsafe protected Vec3 *	m_CursorPoints;
        unsafe protected Vec3 *	m_CursorFillPoints;
        unsafe protected Vec3 *	m_CrossPoints;

        // The cursor's radius
        protected float				m_Radius;

        // Center position of the cylinder
        unsafe protected	Vec3 *		m_Position;

        #region Utility functions

        /// <summary>
        /// Set the radius of the cylinder/cross
        /// </summary>
        /// <param name="radius">The new radius.</param>
        public void SetRadius( float radius )
        {
            m_Radius = radius;
        }

        /// <summary>
        /// Set the position of the cursor.
        /// </summary>
        /// <param name="pos">The new position.</param>
        unsafe public void SetPosition( Vector3 pos )
        {
            // Copies component by component into native memory, so m_Position must already point
            // to a valid Vec3 before this is called.
            m_Position->X = pos.X;
            m_Position->Y = pos.Y;
            m_Position->Z = pos.Z;
        }
        #endregion

        protected virtual void Dispose( bool b )
        {
            // Native resources are released only on an explicit Dispose; a false argument leaves
            // them untouched.
            if( b ) FreeResources();
        }

        public void Dispose()
        {
            Dispose(true);
            // Cleanup has already run, so the finalizer is skipped for this instance.
            System.GC.SuppressFinalize(this);
        }
    }
} // end of ns
