/*
 * Owns one engine placement cursor through a native pointer: Activate creates it only if none
 * exists, SetPosition forwards coordinates only while it exists, and Deactivate destroys it and
 * resets the pointer.
 */
using System.Drawing.Design;
using AlnoTix;
using System.Windows.Forms.Design;

namespace DortaLor
{
    public class CreateCursor : AlnoTix.ICursor
    {
        // Pointer to the cursorObject
        private unsafe ls.Cursor* m_Cursor;

        /// <summary>
        /// Constructor
        /// </summary>
        public unsafe CreateCursor()
        {
            m_Cursor = null;
        }

        /// <summary>
        /// Has the engine show its placement cursor.
        /// </summary>
        public unsafe void Activate()
        {
            if (m_Cursor == null)
                m_Cursor = ls.Globals.Cursor_Create();
        }

        public unsafe void Deactivate()
        {
            ls.Globals.Cursor_Destroy(m_Cursor);
            // Resetting to null lets a later Activate create a fresh cursor and turns SetPosition
            // into a no-op in the meantime.
            m_Cursor = null;
        }

        public unsafe void SetPosition(BelraLor.Vector3 position)
        {
            if (m_Cursor != null)
                ls.Globals.Cursor_SetPosition(m_Cursor, position.X, position.Y, position.Z);
        }
    }
}
