using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace EoCPlugin.JournalDataModel
{
    /// <summary>
    /// The objectives of a journal project, keyed by their ObjectiveID.
    /// </summary>
    public sealed class JournalObjectiveContainer : JournalAbstractItem
    {
        private JournalProject m_Owner;
        private Dictionary<string, JournalObjective> m_Items;
        private uint m_NextObjectiveIndex;

        public JournalObjectiveContainer(JournalProject owner)
        {
            m_Owner = owner;
            m_Items = new Dictionary<string, JournalObjective>();
        }

        /// <summary>
        /// Items with an empty ObjectiveID or one already used are refused.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddObjective(JournalObjective item)
        {
            if (string.IsNullOrWhiteSpace(item.ObjectiveID.Value))
                return false;
            if (m_Items.ContainsKey(item.ObjectiveID.Value))
                return false;
            m_Items.Add(item.ObjectiveID.Value, item);
            return true;
        }

        public void Clear()
        {
            m_Items.Clear();
            m_NextObjectiveIndex = 0U;
        }

        public JournalProject Owner
        {
            get { return m_Owner; }
        }

        public Dictionary<string, JournalObjective> Items
        {
            get { return m_Items; }
        }

        /// <summary>
        /// Each read hands out the next index.
        /// </summary>
        public uint NextObjectiveIndex
        {
            get { return m_NextObjectiveIndex++; }
        }

        public override string Name
        {
            get { return "Objectives"; }
        }
    }
}
