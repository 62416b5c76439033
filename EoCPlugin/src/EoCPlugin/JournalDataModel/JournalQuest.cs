/*
 * Describes one quest as a set of fields plus its own container of quest states, all created with
 * the quest as owner. The broadcast level names 0, 1 and 2 as Party, Character and User. The
 * second constructor builds a copy of another quest. It first runs the plain constructor, so the
 * copy starts with fresh fields and an empty state container. It then copies the source's field
 * values and rebuilds each state inside the new container. Name returns the Id text.
 */
namespace EoCPlugin.JournalDataModel
{
    /// <summary>
    /// A quest: its id, title, category, flags, broadcast level, sorting priority and states.
    /// </summary>
    public sealed class JournalQuest : JournalAbstractJournalItem
    {
        private JournalQuestContainer m_Owner;
        private JournalStringField m_Id;
        private JournalTranslatedStringField m_Title;
        private JournalStringField m_CategoryId;
        private JournalBooleanField m_IsMainQuest;
        private JournalBooleanField m_IsShareable;
        private JournalEnumerationField m_BroadcastLevel;
        private JournalIntegerField m_SortingPriority;
        private JournalQuestStateContainer m_Container;

        public JournalQuest(uint index, JournalQuestContainer owner)
            : base(index)
        {
            m_Owner = owner;
            m_Id = new JournalStringField(this);
            m_Title = new JournalTranslatedStringField(this);
            m_CategoryId = new JournalStringField(this);
            m_IsMainQuest = new JournalBooleanField(this);
            m_IsShareable = new JournalBooleanField(this);
            m_BroadcastLevel = new JournalEnumerationField(this);
            m_SortingPriority = new JournalIntegerField(this);
            m_Container = new JournalQuestStateContainer(this);

            m_BroadcastLevel.Enumeration.Add(0, "Party");
            m_BroadcastLevel.Enumeration.Add(1, "Character");
            m_BroadcastLevel.Enumeration.Add(2, "User");
        }

        /// <summary>
        /// A copy of source (its fields and states) in another container.
        /// </summary>
        public JournalQuest(uint index, JournalQuestContainer owner, JournalQuest source)
            : this(index, owner)
        {
            JournalProject.CopyFields(source, this);
            // States are copied in the order the source dictionary enumerates them. Each copy
            // takes its index from the new container, reading it once per state, so the first gets
            // 0 and the next gets 1.
            foreach (JournalQuestState state in source.Container.Items.Values)
            {
                JournalQuestState copy = new JournalQuestState(m_Container.NextQuestStateIndex, m_Container);
                JournalProject.CopyFields(state, copy);
                // The result of AddQuestState is not checked. A copy whose StatusId is empty or
                // already present is dropped, yet its index stays used.
                m_Container.AddQuestState(copy);
            }
        }

        public JournalQuestContainer Owner
        {
            get { return m_Owner; }
        }

        public JournalStringField Id
        {
            get { return m_Id; }
        }

        public JournalTranslatedStringField Title
        {
            get { return m_Title; }
        }

        public JournalStringField CategoryId
        {
            get { return m_CategoryId; }
        }

        public JournalBooleanField IsMainQuest
        {
            get { return m_IsMainQuest; }
        }

        public JournalBooleanField IsShareable
        {
            get { return m_IsShareable; }
        }

        public JournalEnumerationField BroadcastLevel
        {
            get { return m_BroadcastLevel; }
        }

        public JournalIntegerField SortingPriority
        {
            get { return m_SortingPriority; }
        }

        public JournalQuestStateContainer Container
        {
            get { return m_Container; }
        }

        public override string Name
        {
            get { return m_Id.Value; }
        }
    }
}
