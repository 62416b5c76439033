/*
 * Event data carrying one MStatsObject, set once by the constructor and exposed read-only; a null
 * argument is stored as given.
 */
using System;

namespace EoCPlugin {
    public class OpenStatsObjectInEditorEventArgs : EventArgs {
        public OpenStatsObjectInEditorEventArgs(MStatsObject statsObject) {
            m_StatsObject = statsObject;
        }

        public MStatsObject StatsObject {
            get {
                return m_StatsObject;
            }
        }

        private MStatsObject m_StatsObject;
    }
}
