using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace EoCPlugin.JournalDataModel
{
    /// <summary>
    /// The secrets of a journal project, keyed by their SecretID.
    /// </summary>
    public sealed class JournalSecretContainer : JournalAbstractItem
    {
        private JournalProject m_Owner;
        private Dictionary<string, JournalSecret> m_Items;
        private uint m_NextSecretIndex;

        public JournalSecretContainer(JournalProject owner)
        {
            m_Owner = owner;
            m_Items = new Dictionary<string, JournalSecret>();
        }

        /// <summary>
        /// Items with an empty SecretID or one already used are refused.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddSecret(JournalSecret item)
        {
            if (string.IsNullOrWhiteSpace(item.SecretID.Value))
                return false;
            if (m_Items.ContainsKey(item.SecretID.Value))
                return false;
            m_Items.Add(item.SecretID.Value, item);
            return true;
        }

        public void Clear()
        {
            m_Items.Clear();
            m_NextSecretIndex = 0U;
        }

        public JournalProject Owner
        {
            get { return m_Owner; }
        }

        public Dictionary<string, JournalSecret> Items
        {
            get { return m_Items; }
        }

        /// <summary>
        /// Each read hands out the next index.
        /// </summary>
        public uint NextSecretIndex
        {
            get { return m_NextSecretIndex++; }
        }

        public override string Name
        {
            get { return "Secrets"; }
        }
    }
}
