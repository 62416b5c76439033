/*
 * Describes one map marker as a set of fields, each created with the marker as its owner. The
 * broadcast field names 0, 1 and 2 as Party, Character and User, so a new marker, whose value
 * starts at 0, compiles as "Party". The target object type and icon fields start with an empty
 * table and so store plain numbers until names are added to their Enumeration. Name returns the
 * MarkerID text, which is the string the marker container uses as its key.
 */
namespace EoCPlugin.JournalDataModel
{
    /// <summary>
    /// A map marker: its id, level, target object and its type, text, broadcast level and icon.
    /// </summary>
    public sealed class JournalMarker : JournalAbstractJournalItem
    {
        private JournalMarkerContainer m_Owner;
        private JournalStringField m_MarkerID;
        private JournalStringField m_MarkerLevel;
        private JournalStringField m_MarkerTargetObjectUUID;
        private JournalTranslatedStringField m_DisplayText;
        private JournalEnumerationField m_MarkerTargetObjectType;
        private JournalEnumerationField m_MarkerBroadcast;
        private JournalEnumerationField m_MarkerIcon;

        public JournalMarker(uint index, JournalMarkerContainer owner)
            : base(index)
        {
            m_Owner = owner;
            m_MarkerID = new JournalStringField(this);
            m_MarkerLevel = new JournalStringField(this);
            m_MarkerTargetObjectUUID = new JournalStringField(this);
            m_DisplayText = new JournalTranslatedStringField(this);
            m_MarkerTargetObjectType = new JournalEnumerationField(this);
            m_MarkerBroadcast = new JournalEnumerationField(this);
            m_MarkerIcon = new JournalEnumerationField(this);
            // These are the only names LoadFromString accepts for this field; any other text is
            // parsed as a number or becomes 0.
            m_MarkerBroadcast.Enumeration.Add(0, "Party");
            m_MarkerBroadcast.Enumeration.Add(1, "Character");
            m_MarkerBroadcast.Enumeration.Add(2, "User");
        }

        public JournalMarkerContainer Owner
        {
            get { return m_Owner; }
        }

        public JournalStringField MarkerID
        {
            get { return m_MarkerID; }
        }

        public JournalStringField MarkerLevel
        {
            get { return m_MarkerLevel; }
        }

        public JournalStringField MarkerTargetObjectUUID
        {
            get { return m_MarkerTargetObjectUUID; }
        }

        public JournalTranslatedStringField DisplayText
        {
            get { return m_DisplayText; }
        }

        public JournalEnumerationField MarkerTargetObjectType
        {
            get { return m_MarkerTargetObjectType; }
        }

        public JournalEnumerationField MarkerBroadcast
        {
            get { return m_MarkerBroadcast; }
        }

        public JournalEnumerationField MarkerIcon
        {
            get { return m_MarkerIcon; }
        }

        public override string Name
        {
            get { return m_MarkerID.Value; }
        }
    }
}
