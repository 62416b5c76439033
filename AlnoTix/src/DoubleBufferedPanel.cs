/*
 * A Panel that turns on double buffering when constructed, and disposes itself if setting that
 * property throws.
 */
using System.Windows.Forms;

namespace AlnoTix
{
    public class DoubleBufferedPanel : Panel
    {
        public DoubleBufferedPanel()
        {
            bool doCleanup = true;
            try
            {
                DoubleBuffered = true;
                doCleanup = false;
            }
            finally
            {
                if (doCleanup)
                    Dispose();
            }
        }
    }
}
