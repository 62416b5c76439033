/*
 * Collects the quest states of one quest in a dictionary keyed by each state's status ID, refusing
 * blank and duplicate IDs, and hands out a running index for newly created states.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace EoCPlugin.JournalDataModel
{
    public sealed class JournalQuestStateContainer : JournalAbstractItem
    {
        private JournalQuest m_Owner;
        private Dictionary<string, JournalQuestState> m_Items;
        private uint m_NextQuestStateIndex;

        public JournalQuestStateContainer(JournalQuest owner)
        {
            m_Owner = owner;
            m_Items = new Dictionary<string, JournalQuestState>();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddQuestState(JournalQuestState questState)
        {
            // Returns false for a null, empty or whitespace ID, and for an ID already present,
            // without replacing the stored state. The key is the ID at the moment of adding, so a
            // later change to StatusId does not re-key the entry.
            if (string.IsNullOrWhiteSpace(questState.StatusId.Value))
                return false;
            if (m_Items.ContainsKey(questState.StatusId.Value))
                return false;
            m_Items.Add(questState.StatusId.Value, questState);
            return true;
        }

        public JournalQuest Owner
        {
            get { return m_Owner; }
        }

        public Dictionary<string, JournalQuestState> Items
        {
            get { return m_Items; }
        }

        /// <summary>
        /// Each read returns the counter and then increments it, starting at 0: the first read
        /// gives 0, the second 1. Reading it just to look at the value uses up an index.
        /// </summary>
        public uint NextQuestStateIndex
        {
            get { return m_NextQuestStateIndex++; }
        }

        public override string Name
        {
            get { return "Quest States"; }
        }
    }
}
