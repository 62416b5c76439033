/*
 * Holds one unsigned number and a table that names some numbers, and converts it to and from text.
 * CompileToString writes the name when there is one and the decimal number otherwise.
 * LoadFromString tries the names first, then a number, and falls back to 0. For example, with {0:
 * "Party", 1: "Character"}, 1 compiles to "Character" and 7 to "7"; loading "Character" gives 1,
 * "7" gives 7 and "Chara" gives 0.
 */
using System.Collections.Generic;
using System.Globalization;

namespace EoCPlugin.JournalDataModel
{
    /// <summary>
    /// One value out of a fixed set: Enumeration maps each value to its name.
    /// </summary>
    public sealed class JournalEnumerationField : JournalAbstractField
    {
        private JournalAbstractItem m_Owner;
        private readonly Dictionary<uint, string> m_Enumeration = new Dictionary<uint, string>();
        private uint m_Value;

        public JournalEnumerationField(JournalAbstractItem owner)
        {
            m_Owner = owner;
        }

        /// <summary>
        /// The name of the value, or the number when the value has no name.
        /// </summary>
        public sealed override string CompileToString()
        {
            string name;
            return m_Enumeration.TryGetValue(m_Value, out name) ? name : m_Value.ToString(CultureInfo.InvariantCulture);
        }

        public sealed override void LoadFromString(string value)
        {
            // Names are compared exactly and case-sensitively. If two numbers share a name, the
            // first one the dictionary enumerates wins.
            foreach (KeyValuePair<uint, string> entry in m_Enumeration)
            {
                if (entry.Value == value)
                {
                    m_Value = entry.Key;
                    return;
                }
            }
            uint number;
            m_Value = uint.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? number : 0u;
        }

        public JournalAbstractItem Owner
        {
            get { return m_Owner; }
        }

        public Dictionary<uint, string> Enumeration
        {
            get { return m_Enumeration; }
        }

        public uint Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        public override string Name
        {
            get { return "JournalEnumerationField"; }
        }
    }
}
