/*
 * Holds an int for a journal item and converts it to and from text with the invariant culture, so
 * the stored form does not depend on the user's locale.
 */
using System.Globalization;

namespace EoCPlugin.JournalDataModel
{
    /// <summary>
    /// A whole number.
    /// </summary>
    public sealed class JournalIntegerField : JournalAbstractField
    {
        private JournalAbstractItem m_Owner;
        private int m_Value;

        public JournalIntegerField(JournalAbstractItem owner)
        {
            m_Owner = owner;
        }

        public sealed override string CompileToString()
        {
            return m_Value.ToString(CultureInfo.InvariantCulture);
        }

        public sealed override void LoadFromString(string value)
        {
            int result;
            // Text that is not a whole number in Int32 range loads as 0 instead of throwing. This
            // covers null, empty or overflowing text such as "99999999999".
            m_Value = int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        public JournalAbstractItem Owner
        {
            get { return m_Owner; }
        }

        public int Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        public override string Name
        {
            get { return "JournalIntegerField"; }
        }
    }
}
