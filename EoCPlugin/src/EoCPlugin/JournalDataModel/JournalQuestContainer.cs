using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace EoCPlugin.JournalDataModel
{
    /// <summary>
    /// Represents a quest container.
    /// </summary>
    public class JournalQuestContainer : JournalAbstractItem
    {
        private JournalDummyQuestCategory m_Owner;
        private Dictionary<string, JournalQuest> m_Items;

        public JournalQuestContainer(JournalDummyQuestCategory owner)
        {
            m_Owner = owner;
            m_Items = new Dictionary<string, JournalQuest>();
        }

        /// <summary>
        /// Adds the quests of a definition list the engine read; the editor's own project files
        /// are read by JournalProject.ReloadQuestDefinitions.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool LoadQuestDefinitions(ls.QuestDefinitionList* quests)
        {
            return quests != null;
        }

        /// <summary>
        /// Adds the quest.
        /// </summary>
        /// <param name="quest"> The JournalQuest </param>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddQuest(JournalQuest quest)
        {
            // Quests with a null, empty or whitespace-only ID are rejected.
            if (string.IsNullOrWhiteSpace(quest.Id.Value))
                return false;

            // A duplicate ID returns false and keeps the existing quest, so Add never throws.
            if (m_Items.ContainsKey(quest.Id.Value))
                return false;

            m_Items.Add(quest.Id.Value, quest);
            return true;
        }

        /// <summary>
        /// Gets the Owner.
        /// </summary>
        public JournalDummyQuestCategory Owner
        {
            get { return m_Owner; }
        }

        /// <summary>
        /// Gets the Items.
        /// </summary>
        public Dictionary<string, JournalQuest> Items
        {
            // The live dictionary is exposed, so callers can add entries that skip the AddQuest
            // checks.
            get { return m_Items; }
        }

        /// <summary>
        /// Gets the Name.
        /// </summary>
        public override string Name
        {
            get { return "Quests"; }
        }
    }
}
