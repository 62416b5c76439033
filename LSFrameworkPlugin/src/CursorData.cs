/*
 * Holds a cursor bitmap together with its hot-spot offset, which the constructor sets to 0, 0.
 */
using System.Drawing;
using System.Drawing;
using System.Windows.Forms;
using AlnoTix;

using SysDebug = System.Diagnostics.Debug;

namespace DortaLor
{
    public class CursorData
    {
        public Bitmap m_Image;
        public int m_HotSpotX;
        public int m_HotSpotY;

        public CursorData()
        {
            m_HotSpotX = 0;
            m_HotSpotY = 0;
        }
    }
}
