using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace EoCPlugin.JournalDataModel
{
    /// <summary>
    /// The mysteries of a journal project, keyed by their MysteryID.
    /// </summary>
    public sealed class JournalMysteryContainer : JournalAbstractItem
    {
        private JournalProject m_Owner;
        private Dictionary<string, JournalMystery> m_Items;
        private uint m_NextMysteryIndex;

        public JournalMysteryContainer(JournalProject owner)
        {
            m_Owner = owner;
            m_Items = new Dictionary<string, JournalMystery>();
        }

        /// <summary>
        /// Items with an empty MysteryID or one already used are refused.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddMystery(JournalMystery item)
        {
            if (string.IsNullOrWhiteSpace(item.MysteryID.Value))
                return false;
            if (m_Items.ContainsKey(item.MysteryID.Value))
                return false;
            m_Items.Add(item.MysteryID.Value, item);
            return true;
        }

        public void Clear()
        {
            m_Items.Clear();
            m_NextMysteryIndex = 0U;
        }

        public JournalProject Owner
        {
            get { return m_Owner; }
        }

        public Dictionary<string, JournalMystery> Items
        {
            get { return m_Items; }
        }

        /// <summary>
        /// Each read hands out the next index.
        /// </summary>
        public uint NextMysteryIndex
        {
            get { return m_NextMysteryIndex++; }
        }

        public override string Name
        {
            get { return "Mysteries"; }
        }
    }
}
