/*
 * Holds a pointer to the native properties of one spline node, together with a Guid and an index.
 * Dispose frees that native block once.
 */
using System;
using System.Runtime.InteropServices;
using AlnoTix;

namespace DortaLor
{
    public sealed partial class MSplinePointData : IDisposable
    {
        #region Module Types
        Guid m_SplineGuid;
        int m_Index;

        unsafe ls.SplineNodeProperties* m_Props;
        #endregion

        /// <summary>
        /// The native node properties are destroyed before their 80-byte block is deleted; m_Props
        /// is set to null afterwards.
        /// </summary>
        private unsafe void ReleaseResources()
        {
            ls.SplineNodeProperties* props = m_Props;
            // Because of the null check and the reset to null afterwards, a second Dispose does
            // nothing.
            if (props != null)
            {
                Core.DestroySplineNodeProperties(props);
                Core.Delete((void*)props, 80);
                m_Props = null;
            }
        }

        #region IDisposable Members

        protected void Dispose(bool disposing)
        {
            // Only the disposing path frees the native block. Dispose(false) leaves it alone.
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
