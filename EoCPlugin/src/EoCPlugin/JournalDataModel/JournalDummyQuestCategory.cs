using EoCPluginCSharp;
using System.Runtime.InteropServices;

namespace EoCPlugin.JournalDataModel
{
    /// <summary>
    /// A dummy quest category.
    /// </summary>
    public sealed class JournalDummyQuestCategory : JournalAbstractJournalItem
    {
        private JournalDummyQuestCategoryContainer m_Owner;
        private JournalQuestContainer m_Container;
        private JournalStringField m_CategoryID;

        /// <summary>
        /// Initalizes an instance of JournalDummyQuestCategory.
        /// </summary>
        /// <param name="owner"> The Owner </param>
        public unsafe JournalDummyQuestCategory(JournalDummyQuestCategoryContainer owner)
            : base(0U)
        {
            m_Owner = owner;
            // The container is built with a null owner, so its Owner property does not point back
            // to this category.
            m_Container = new JournalQuestContainer(null);
            // The category ID field is owned by this category.
            m_CategoryID = new JournalStringField(this);
        }

        /// <summary>
        /// Loads definition.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool LoadQuestDefinitions(ls.QuestDefinitionList* quests)
        {
            // Returns the container's result unchanged.
            return m_Container.LoadQuestDefinitions(quests);
        }

        /// <summary>
        /// Gets the Owner.
        /// </summary>
        public JournalDummyQuestCategoryContainer Owner
        {
            get { return m_Owner; }
        }

        /// <summary>
        /// Gets the Container.
        /// </summary>
        public JournalQuestContainer Container
        {
            get { return m_Container; }
        }

        /// <summary>
        /// Gets the CategoryID.
        /// </summary>
        public JournalStringField CategoryID
        {
            get { return m_CategoryID; }
        }

        /// <summary>
        /// Gets the Name.
        /// </summary>
        public override string Name
        {
            // The display name is the category ID, so it is null until that field has a value.
            get { return m_CategoryID.Value; }
        }
    }
}
