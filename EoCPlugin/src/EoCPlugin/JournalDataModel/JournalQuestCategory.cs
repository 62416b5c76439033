/*
 * Holds one quest category as a journal item: an ID string, a translated description and an
 * integer sort priority. Each value is wrapped in a field object created with this item as its
 * owner and exposed through a read-only property. LoadDefinition fills these fields from a native
 * QuestCategory structure, and the category's display name is read back from the ID field.
 */
using System.Runtime.InteropServices;
using eoc;

namespace EoCPlugin.JournalDataModel
{
    public sealed class JournalQuestCategory : JournalAbstractJournalItem
    {
        private JournalQuestCategoryContainer m_Owner;
        private JournalStringField m_CategoryID;
        private JournalTranslatedStringField m_Description;
        private JournalIntegerField m_SortingPriority;

        public JournalQuestCategory(uint index, JournalQuestCategoryContainer owner)
            : base(index)
        {
            m_Owner = owner;
            m_CategoryID = new JournalStringField(this);
            m_Description = new JournalTranslatedStringField(this);
            m_SortingPriority = new JournalIntegerField(this);
        }

        /// <summary>
        /// The result is marshalled as a single byte for native callers. The method has no failure
        /// path and always returns true once the values are copied.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool LoadDefinition(QuestCategory* category)
        {
            // The string fields receive addresses inside the native structure, while the sort
            // priority below is copied by value. The category pointer must be valid for the whole
            // call.
            m_CategoryID.LoadDefinition(&category->CategoryID);
            m_Description.LoadDefinition(&category->Description);
            m_SortingPriority.Value = category->SortingPriority;
            return true;
        }

        public JournalQuestCategoryContainer Owner
        {
            get { return m_Owner; }
        }

        public JournalStringField CategoryID
        {
            get { return m_CategoryID; }
        }

        public JournalTranslatedStringField Description
        {
            get { return m_Description; }
        }

        public JournalIntegerField SortingPriority
        {
            get { return m_SortingPriority; }
        }

        /// <summary>
        /// Reads the current ID value on each call, so the name follows later edits to CategoryID.
        /// </summary>
        public override string Name
        {
            get { return m_CategoryID.Value; }
        }
    }
}
