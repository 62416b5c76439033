/*
 * Holds a plain description of an animation subset: an integer ID, a name, and optional and custom
 * flags. All of these can be set after construction, and ToString returns the name so lists
 * display it.
 */
using System.Runtime.InteropServices;

namespace DortaLor
{
    public class AnimationSubSetDesc
    {
        private int m_ID;
        private string m_Name;
        private bool m_Optional;
        private bool m_Custom;

        /// <summary>
        /// Both bools are marshalled as single bytes (U1) for native callers.
        /// </summary>
        public AnimationSubSetDesc(int id, string name, [MarshalAs(UnmanagedType.U1)] bool optional, [MarshalAs(UnmanagedType.U1)] bool custom)
        {
            m_ID = id;
            m_Name = name;
            m_Optional = optional;
            m_Custom = custom;
        }

        public int ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public bool Optional
        {
            get { return m_Optional; }
            set { m_Optional = value; }
        }

        public bool Custom
        {
            get { return m_Custom; }
            set { m_Custom = value; }
        }

        public override string ToString()
        {
            return m_Name;
        }
    }
}
