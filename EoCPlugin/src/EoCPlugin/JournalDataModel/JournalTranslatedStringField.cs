/*
 * Keeps the reference-language text of a translated string for a journal item. The text is filled
 * either from a native ls.TranslatedString through LoadDefinition or from saved text through
 * LoadFromString, and CompileToString returns that same text unchanged.
 */
using System.Runtime.InteropServices;

namespace EoCPlugin.JournalDataModel
{
    /// <summary>
    /// A text that is translated: its reference (source language) string.
    /// </summary>
    public sealed class JournalTranslatedStringField : JournalAbstractField
    {
        private JournalAbstractItem m_Owner;
        private string m_ReferenceString;

        public JournalTranslatedStringField(JournalAbstractItem owner)
        {
            m_Owner = owner;
        }

        /// <summary>
        /// The result is marshalled as a one-byte boolean. The method always returns true after
        /// building a managed string from the native reference string.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool LoadDefinition(ls.TranslatedString* translatedString)
        {
            m_ReferenceString = new string(translatedString->ReferenceString);
            return true;
        }

        public sealed override string CompileToString()
        {
            return m_ReferenceString;
        }

        public sealed override void LoadFromString(string value)
        {
            m_ReferenceString = value;
        }

        public JournalAbstractItem Owner
        {
            get { return m_Owner; }
        }

        public string ReferenceString
        {
            get { return m_ReferenceString; }
            set { m_ReferenceString = value; }
        }

        public override string Name
        {
            get { return "JournalTranslatedStringField"; }
        }
    }
}
