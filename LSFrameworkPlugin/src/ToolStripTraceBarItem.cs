/*
 * Wraps a WinForms TrackBar so it can sit on a ToolStrip, exposing the hosted slider through
 * MyTrackBar.
 */
using System.Windows.Forms;

namespace DortaLor {
    public class ToolStripTraceBarItem : ToolStripControlHost {
        private TrackBar m_TrackBar;

        public ToolStripTraceBarItem()
            : base(new TrackBar()) {
            m_TrackBar = (TrackBar)Control;
        }

        public TrackBar MyTrackBar {
            get { return m_TrackBar; }
        }
    }

} 
