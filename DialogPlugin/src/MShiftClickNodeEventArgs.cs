/*
 * Event data that carries the UUID string of a node, which the raiser sets.
 */
using System;
using System.Windows.Forms;

namespace AlreRio
{
    public class MShiftClickNodeEventArgs : EventArgs
    {
        private String m_NodeUUID;

        public String NodeUUID
        {
            get { return m_NodeUUID; }
            set { m_NodeUUID = value; }
        }
    }
}
