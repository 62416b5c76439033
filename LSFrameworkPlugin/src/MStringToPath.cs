/*
 * Owns a native path pointer and releases it through NativeMethods.DeletePath on disposal. Both
 * disposal routes end in ReleasePath, which clears the pointer afterwards, so a second Dispose
 * finds null and does nothing.
 */
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
namespace DortaLor
{
    public class MStringToPath : System.IDisposable
    {
        unsafe private ls.Path* m_Path;
        unsafe public ls.Path* Get() { return m_Path; }
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                Destroy();
            }
            else
            {
                ReleasePath();
            }
        }
        unsafe private void Destroy()
        {
            ReleasePath();
        }
        unsafe private void ReleasePath()
        {
            ls.Path* path = m_Path;
            if (path != null)
            {
                NativeMethods.DeletePath(path, 1u);
            }
            m_Path = null;
        }
        /// <summary>
        /// SuppressFinalize follows the explicit release so that no finalization pass repeats it.
        /// </summary>
        public void Dispose() { Dispose(true); System.GC.SuppressFinalize(this); }
    }
}
