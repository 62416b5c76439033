using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace EoCPlugin.JournalDataModel
{
    /// <summary>
    /// The markers of a journal project, keyed by their MarkerID.
    /// </summary>
    public sealed class JournalMarkerContainer : JournalAbstractItem
    {
        private JournalProject m_Owner;
        private Dictionary<string, JournalMarker> m_Items;
        private uint m_NextMarkerIndex;

        public JournalMarkerContainer(JournalProject owner)
        {
            m_Owner = owner;
            m_Items = new Dictionary<string, JournalMarker>();
        }

        /// <summary>
        /// Items with an empty MarkerID or one already used are refused.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddMarker(JournalMarker item)
        {
            if (string.IsNullOrWhiteSpace(item.MarkerID.Value))
                return false;
            if (m_Items.ContainsKey(item.MarkerID.Value))
                return false;
            m_Items.Add(item.MarkerID.Value, item);
            return true;
        }

        public void Clear()
        {
            m_Items.Clear();
            m_NextMarkerIndex = 0U;
        }

        public JournalProject Owner
        {
            get { return m_Owner; }
        }

        public Dictionary<string, JournalMarker> Items
        {
            get { return m_Items; }
        }

        /// <summary>
        /// Each read hands out the next index.
        /// </summary>
        public uint NextMarkerIndex
        {
            get { return m_NextMarkerIndex++; }
        }

        public override string Name
        {
            get { return "Markers"; }
        }
    }
}
