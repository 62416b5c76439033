/*
 * Holds a mystery's four fields, each created with the mystery as its owner, inside a container
 * that owns the mystery. JournalProject reads and writes these fields by their property names
 * through reflection, so MysteryID, Title, OpeningQuestion and ClosedDescription are the attribute
 * names in Mysteries.xml. The mystery's Name is the current value of its id field.
 */
namespace EoCPlugin.JournalDataModel
{
    /// <summary>
    /// A mystery: its id, title, opening question and closed description.
    /// </summary>
    public sealed class JournalMystery : JournalAbstractJournalItem
    {
        private JournalMysteryContainer m_Owner;
        private JournalStringField m_MysteryID;
        private JournalTranslatedStringField m_Title;
        private JournalTranslatedStringField m_OpeningQuestion;
        private JournalTranslatedStringField m_ClosedDescription;

        public JournalMystery(uint index, JournalMysteryContainer owner)
            : base(index)
        {
            m_Owner = owner;
            m_MysteryID = new JournalStringField(this);
            m_Title = new JournalTranslatedStringField(this);
            m_OpeningQuestion = new JournalTranslatedStringField(this);
            m_ClosedDescription = new JournalTranslatedStringField(this);
        }

        public JournalMysteryContainer Owner
        {
            get { return m_Owner; }
        }

        public JournalStringField MysteryID
        {
            get { return m_MysteryID; }
        }

        public JournalTranslatedStringField Title
        {
            get { return m_Title; }
        }

        public JournalTranslatedStringField OpeningQuestion
        {
            get { return m_OpeningQuestion; }
        }

        public JournalTranslatedStringField ClosedDescription
        {
            get { return m_ClosedDescription; }
        }

        public override string Name
        {
            // Nothing is cached, so changing the id changes Name at once.
            get { return m_MysteryID.Value; }
        }
    }
}
