/*
 * Holds one state of a quest as a journal item: status ID, achievement, translated and mystery
 * descriptions, act, gain and reputation numbers, reward treasure settings, marker, sub-quest and
 * objective lists, and a comment. Each value is a field object created with this state as its
 * owner and exposed through a read-only property. The constructor also fills the mystery action
 * field with its named choices, so a new state can offer them before any data is set. The state's
 * name is its status ID, which is also the key JournalQuestStateContainer uses to store it.
 */
using eoc;

namespace EoCPlugin.JournalDataModel
{
    public sealed class JournalQuestState : JournalAbstractJournalItem
    {
        private JournalQuestStateContainer m_Owner;
        private JournalStringField m_Achievement;
        private JournalTranslatedStringField m_Description;
        private JournalTranslatedStringField m_MysteryDescription;
        private JournalStringField m_StatusId;
        private JournalIntegerField m_Act;
        private JournalIntegerField m_Gain;
        private JournalIntegerField m_ReputationGain;
        private JournalStringListField m_RewardTreasureTables;
        private JournalStringListField m_RewardOptionalTreasureTables;
        private JournalIntegerField m_RewardTreasureLevel;
        private JournalIntegerField m_RewardTreasureOptionalCount;
        private JournalStringListField m_ActivateMarkers;
        private JournalStringListField m_RemoveMarkers;
        private JournalStringField m_MysteryID;
        /// <summary>
        /// Unlike the other fields, this one gets its list of allowed values from the constructor
        /// rather than from loaded data.
        /// </summary>
        private JournalEnumerationField m_MysteryAction;
        private JournalStringListField m_SubQuests;
        private JournalStringField m_ObjectiveID;
        private JournalStringField m_StatsTriggerGUID;
        private JournalStringField m_Comment;

        /// <summary>
        /// Every field starts empty with this state as its owner. The constructor is unsafe because
        /// the name lookup in the loop below is used in an unsafe context.
        /// </summary>
        public unsafe JournalQuestState(uint index, JournalQuestStateContainer owner)
            : base(index)
        {
            m_Owner = owner;
            m_Achievement = new JournalStringField(this);
            m_Description = new JournalTranslatedStringField(this);
            m_MysteryDescription = new JournalTranslatedStringField(this);
            m_StatusId = new JournalStringField(this);
            m_Act = new JournalIntegerField(this);
            m_Gain = new JournalIntegerField(this);
            m_ReputationGain = new JournalIntegerField(this);
            m_RewardTreasureTables = new JournalStringListField(this);
            m_RewardOptionalTreasureTables = new JournalStringListField(this);
            m_RewardTreasureLevel = new JournalIntegerField(this);
            m_RewardTreasureOptionalCount = new JournalIntegerField(this);
            m_ActivateMarkers = new JournalStringListField(this);
            m_RemoveMarkers = new JournalStringListField(this);
            m_MysteryID = new JournalStringField(this);
            m_MysteryAction = new JournalEnumerationField(this);
            m_SubQuests = new JournalStringListField(this);
            m_ObjectiveID = new JournalStringField(this);
            m_StatsTriggerGUID = new JournalStringField(this);
            m_Comment = new JournalStringField(this);

            // Registers mystery action choices 0 through 6, each keyed by its number and labelled
            // with the name NativeHelpers returns for that EMysteryAction. The counter is narrowed
            // to byte before the enum cast, so enumeration 3 becomes (EMysteryAction)3. Every new
            // state repeats these seven lookups and gets its own copy of the list.
            for (uint enumeration = 0; enumeration < 7u; enumeration++)
                m_MysteryAction.Enumeration.Add(enumeration, new string(NativeHelpers.GetMysteryActionName((EMysteryAction)(byte)enumeration)));
        }

        /// <summary>
        /// Set once by the constructor. Creating a state does not register it with this container;
        /// JournalQuestStateContainer.AddQuestState has to be called for that.
        /// </summary>
        public JournalQuestStateContainer Owner
        {
            get { return m_Owner; }
        }

        public JournalStringField StatusId
        {
            get { return m_StatusId; }
        }

        public JournalStringField Achievement
        {
            get { return m_Achievement; }
        }

        public JournalTranslatedStringField Description
        {
            get { return m_Description; }
        }

        public JournalStringField Comment
        {
            get { return m_Comment; }
        }

        public JournalTranslatedStringField MysteryDescription
        {
            get { return m_MysteryDescription; }
        }

        public JournalIntegerField Act
        {
            get { return m_Act; }
        }

        public JournalIntegerField Gain
        {
            get { return m_Gain; }
        }

        public JournalIntegerField ReputationGain
        {
            get { return m_ReputationGain; }
        }

        public JournalStringListField RewardTreasureTables
        {
            get { return m_RewardTreasureTables; }
        }

        public JournalStringListField RewardOptionalTreasureTables
        {
            get { return m_RewardOptionalTreasureTables; }
        }

        public JournalIntegerField RewardTreasureLevel
        {
            get { return m_RewardTreasureLevel; }
        }

        public JournalIntegerField RewardTreasureOptionalCount
        {
            get { return m_RewardTreasureOptionalCount; }
        }

        public JournalStringListField ActivateMarkers
        {
            get { return m_ActivateMarkers; }
        }

        public JournalStringListField RemoveMarkers
        {
            get { return m_RemoveMarkers; }
        }

        public JournalStringField MysteryID
        {
            get { return m_MysteryID; }
        }

        public JournalEnumerationField MysteryAction
        {
            get { return m_MysteryAction; }
        }

        public JournalStringListField SubQuests
        {
            get { return m_SubQuests; }
        }

        public JournalStringField ObjectiveID
        {
            get { return m_ObjectiveID; }
        }

        public JournalStringField StatsTriggerGUID
        {
            get { return m_StatsTriggerGUID; }
        }

        /// <summary>
        /// The name is the status ID, the same key AddQuestState uses. A state with an empty or
        /// whitespace ID therefore has no usable name and is refused by the container.
        /// </summary>
        public override string Name
        {
            get { return m_StatusId.Value; }
        }
    }
}
