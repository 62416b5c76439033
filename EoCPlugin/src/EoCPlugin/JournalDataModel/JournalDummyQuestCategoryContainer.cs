using System.Collections.Generic;

namespace EoCPlugin.JournalDataModel
{
    /// <summary>
    /// A container for dummy quests.
    /// </summary>
    public class JournalDummyQuestCategoryContainer : JournalAbstractItem
    {
        private JournalProject m_Owner;
        /// <summary>
        /// Categories are keyed by string; Clear empties the dictionary and restarts numbering.
        /// </summary>
        private Dictionary<string, JournalDummyQuestCategory> m_Items;
        private uint m_NextQuestIndex;

        public JournalDummyQuestCategoryContainer(JournalProject owner)
        {
            m_Owner = owner;
            m_Items = new Dictionary<string, JournalDummyQuestCategory>();
        }

        /// <summary>
        /// Adds a category unless its id is empty or already used.
        /// </summary>
        public bool AddCategory(JournalDummyQuestCategory category)
        {
            if (string.IsNullOrWhiteSpace(category.CategoryID.Value) || m_Items.ContainsKey(category.CategoryID.Value))
                return false;
            m_Items.Add(category.CategoryID.Value, category);
            return true;
        }

        /// <summary>
        /// Clears everything.
        /// </summary>
        public void Clear()
        {
            m_Items.Clear();
            // After a clear, the next index read is 0 again.
            m_NextQuestIndex = 0U;
        }

        /// <summary>
        /// Gets the Owner.
        /// </summary>
        public JournalProject Owner
        {
            get { return m_Owner; }
        }

        /// <summary>
        /// Gets the Items.
        /// </summary>
        public Dictionary<string, JournalDummyQuestCategory> Items
        {
            get { return m_Items; }
        }

        /// <summary>
        /// Gets the NextQuestIndex.
        /// </summary>
        public uint NextQuestIndex
        {
            // Each read returns the current value and increments it, e.g. 0, then 1, then 2, so
            // reading it only to inspect it uses up an index.
            get { uint index = m_NextQuestIndex; m_NextQuestIndex = index + 1U; return index; }
        }

        /// <summary>
        /// Gets the Name.
        /// </summary>
        public override string Name
        {
            get { return "Dummy Quest Categories"; }
        }
    }
}
