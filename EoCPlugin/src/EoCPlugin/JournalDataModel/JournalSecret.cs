using System;

using Newtonsoft.Json;


namespace EoCPlugin.JournalDataModel
{
    /// <summary>
    /// Secret node in a secret container.
    /// </summary>
    public sealed class JournalSecret : JournalAbstractJournalItem
    {
        #region Private members
        /// <summary>
        /// Container owning this secret.
        /// </summary>
        JournalSecretContainer m_Owner;

        /// <summary>
        /// Localization key string (13 chars unique)
        /// </summary>
        JournalStringField m_SecretID;

        /// <summary>
        /// Title of the topic (64 chars)
        /// </summary>
        JournalTranslatedStringField m_SecretTitle;

        /// <summary>
        /// Description of the topic.
        /// </summary>
        JournalTranslatedStringField m_Description;

        /// <summary>
        /// Site guid format string (36 chars)
        /// </summary>
        JournalStringField m_SecretMarkerID;

        /// <summary>
        /// Broadcast level (0=Party 1=Character 2=User)
        /// </summary>
        JournalEnumerationField m_BroadcastLevel;
        #endregion
        #region Public methods
        /// <summary>
        /// Constructor for JournalSecret.
        /// </summary>
        /// <param name="index">Index for journal items.</param>
        /// <param name="owner">Container owning the journal secret.</param>
        public JournalSecret(uint index, JournalSecretContainer owner) : base(index)
        {
            // The owner is stored as given; a null container is not rejected here.
            m_Owner = owner;

            // All fields are created with this secret as their owner, so every field exists from
            // construction on and none of the getters below can return null.
            m_SecretID = new JournalStringField(this);
            m_SecretTitle = new JournalTranslatedStringField(this);
            m_Description = new JournalTranslatedStringField(this);
            m_SecretMarkerID = new JournalStringField(this);
            m_BroadcastLevel = new JournalEnumerationField(this);

            // Keys 0 to 2 are added once per instance; adding a key twice to the same enumeration
            // would repeat a key, so these lines run only in the constructor.
            m_BroadcastLevel.Enumeration.Add(0, "Party");
            m_BroadcastLevel.Enumeration.Add(1, "Character");
            m_BroadcastLevel.Enumeration.Add(2, "User");
        }
        #endregion
        #region Public Properties
        /// <summary>
        /// Container owning this secret.
        /// </summary>
        public JournalSecretContainer Owner
        {
            get
            {
                return m_Owner;
            }
        }

        /// <summary>
        /// Localization key string (13 chars unique)
        /// </summary>
        public JournalStringField SecretID
        {
            get
            {
                return m_SecretID;
            }
        }

        /// <summary>
        /// Title of the topic (64 chars)
        /// </summary>
        public JournalTranslatedStringField SecretTitle
        {
            get
            {
                return m_SecretTitle;
            }
        }

        /// <summary>
        /// Description of the topic.
        /// </summary>
        public JournalTranslatedStringField Description
        {
            get
            {
                return m_Description;
            }
        }

        /// <summary>
        /// Site guid format string (36 chars)
        /// </summary>
        public JournalStringField SecretMarkerID
        {
            get
            {
                return m_SecretMarkerID;
            }
        }

        /// <summary>
        /// Broadcast level (0=Party 1=Character 2=User)
        /// </summary>
        public JournalEnumerationField BroadcastLevel
        {
            get
            {
                return m_BroadcastLevel;
            }
        }

        /// <summary>
        /// Name of the journal item, if the item has a name.
        /// </summary>
        public override string Name
        {
            get
            {
                // The name is the localization key, so an unset or duplicated SecretID gives an
                // empty or duplicated name.
                return m_SecretID.Value;
            }
        }
        #endregion
    }
}
