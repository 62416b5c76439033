/*
 * Keeps an ordered list of strings for a journal item and converts it to and from a single
 * semicolon-joined text. LoadFromString replaces the whole list and drops empty pieces, so loading
 * "a;;b" and then calling CompileToString gives "a;b".
 */
using System.Collections.Generic;

namespace EoCPlugin.JournalDataModel
{
    /// <summary>
    /// A list of strings (treasure tables, markers, quests, recipes), stored separated by ";".
    /// </summary>
    public sealed class JournalStringListField : JournalAbstractField
    {
        private JournalAbstractItem m_Owner;
        private readonly List<string> m_Strings = new List<string>();

        public JournalStringListField(JournalAbstractItem owner)
        {
            m_Owner = owner;
        }

        public sealed override string CompileToString()
        {
            return string.Join(";", m_Strings.ToArray());
        }

        public sealed override void LoadFromString(string value)
        {
            m_Strings.Clear();
            if (!string.IsNullOrEmpty(value))
            {
                foreach (string item in value.Split(';'))
                {
                    if (item.Length > 0)
                        m_Strings.Add(item);
                }
            }
        }

        public JournalAbstractItem Owner
        {
            get { return m_Owner; }
        }

        /// <summary>
        /// This is the live list, not a copy, so changes made through it show up in the next
        /// CompileToString.
        /// </summary>
        public List<string> Strings
        {
            get { return m_Strings; }
        }

        public override string Name
        {
            get { return "JournalStringListField"; }
        }
    }
}
