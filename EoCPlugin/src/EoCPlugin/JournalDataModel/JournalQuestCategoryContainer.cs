using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace EoCPlugin.JournalDataModel
{
    /// <summary>
    /// The quest categories of a journal project, keyed by their CategoryID.
    /// </summary>
    public sealed class JournalQuestCategoryContainer : JournalAbstractItem
    {
        private JournalProject m_Owner;
        private Dictionary<string, JournalQuestCategory> m_Items;
        private uint m_NextQuestCategoryIndex;

        public JournalQuestCategoryContainer(JournalProject owner)
        {
            m_Owner = owner;
            m_Items = new Dictionary<string, JournalQuestCategory>();
        }

        /// <summary>
        /// Items with an empty CategoryID or one already used are refused.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddCategory(JournalQuestCategory item)
        {
            if (string.IsNullOrWhiteSpace(item.CategoryID.Value))
                return false;
            if (m_Items.ContainsKey(item.CategoryID.Value))
                return false;
            m_Items.Add(item.CategoryID.Value, item);
            return true;
        }

        public void Clear()
        {
            m_Items.Clear();
            m_NextQuestCategoryIndex = 0U;
        }

        public JournalProject Owner
        {
            get { return m_Owner; }
        }

        public Dictionary<string, JournalQuestCategory> Items
        {
            get { return m_Items; }
        }

        /// <summary>
        /// Each read hands out the next index.
        /// </summary>
        public uint NextQuestCategoryIndex
        {
            get { return m_NextQuestCategoryIndex++; }
        }

        public override string Name
        {
            get { return "Quest Categories"; }
        }
    }
}
