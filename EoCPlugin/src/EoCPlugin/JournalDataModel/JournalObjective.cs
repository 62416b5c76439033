/*
 * Describes one objective: its id, a translated description, an integer priority and a list of
 * marker strings, all created with the objective as owner. Name returns the ObjectiveID text,
 * which the objective container uses as its key, so AddObjective refuses an objective whose
 * ObjectiveID is still empty.
 */
namespace EoCPlugin.JournalDataModel
{
    /// <summary>
    /// An objective: its id, description, priority and the markers it shows.
    /// </summary>
    public sealed class JournalObjective : JournalAbstractJournalItem
    {
        private JournalObjectiveContainer m_Owner;
        private JournalStringField m_ObjectiveID;
        private JournalTranslatedStringField m_Description;
        private JournalIntegerField m_Priority;
        private JournalStringListField m_Markers;

        public JournalObjective(uint index, JournalObjectiveContainer owner)
            : base(index)
        {
            m_Owner = owner;
            m_ObjectiveID = new JournalStringField(this);
            m_Description = new JournalTranslatedStringField(this);
            m_Priority = new JournalIntegerField(this);
            m_Markers = new JournalStringListField(this);
        }

        public JournalObjectiveContainer Owner
        {
            get { return m_Owner; }
        }

        public JournalStringField ObjectiveID
        {
            get { return m_ObjectiveID; }
        }

        public JournalTranslatedStringField Description
        {
            get { return m_Description; }
        }

        public JournalIntegerField Priority
        {
            get { return m_Priority; }
        }

        public JournalStringListField Markers
        {
            get { return m_Markers; }
        }

        public override string Name
        {
            // Name follows later edits to ObjectiveID, while the container keeps the key the
            // objective was added under.
            get { return m_ObjectiveID.Value; }
        }
    }
}
