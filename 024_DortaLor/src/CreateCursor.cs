using System.Drawing.Design;
using AlnoTix;
using System.Windows.Forms.Design;

namespace DortaLor
{
    public class CreateCursor : AlnoTix.ICursor
    {
        // Pointer to the cursorObject
        private unsafe global::Cursor* m_Cursor;

        /// <summary>
        /// Constructor
        /// </summary>
        public unsafe CreateCursor()
        {
            // Starts with no native cursor attached, so the pointer must be checked for null
            // before any dereference.
            m_Cursor = null;
        }
    }
}
