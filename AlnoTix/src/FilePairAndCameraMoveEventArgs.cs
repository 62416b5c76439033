/*
 * FilePair holds a source and a target Path that are set once in its constructor and are read-only
 * afterwards. CameraMoveEventArgs carries a Vector3 position through a settable property.
 */
using System;
using System.Windows.Forms;

using BelraLor;
using BelraLor.VersionControl;

using EditorFramework;

namespace AlnoTix
{
    public class FilePair
    {
        private Path m_From;
        private Path m_To;

        public Path From
        {
            get { return m_From; }
        }
        public Path To
        {
            get { return m_To; }
        }

        public FilePair(Path from, Path to)
        {
            m_From = from;
            m_To = to;
        }



    }

    public class CameraMoveEventArgs : EventArgs
    {
        private Vector3 m_Position;


        public Vector3 m_NewPosition
        {
            get { return m_Position; }
            set { m_Position = value; }
        }

        /// <summary>
        /// The constructor stores the position through the property, so m_Position and
        /// m_NewPosition hold the same value.
        /// </summary>
        public CameraMoveEventArgs(Vector3 newPosition)
        {
            m_NewPosition = newPosition;
        }
    }

}
