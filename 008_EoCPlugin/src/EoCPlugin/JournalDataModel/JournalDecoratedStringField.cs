using System;

namespace EoCPlugin.JournalDataModel
{
    /// <summary>
    /// A journal Decorated String field.
    /// </summary>
    public sealed class JournalDecoratedStringField : JournalAbstractField
    {
        private JournalAbstractItem m_Owner;
        private string m_DecoratedString;

        /// <summary>
        /// Loads definition.
        /// </summary>
        /// <param name="translatedString"> The TranslatedString </param>
        public unsafe bool LoadDefinition(ls.TranslatedString* translatedString)
        {
            // Both gender arguments are masculine, so only that variant of the translated text is
            // kept. A new managed string is built from the native C string.
            m_DecoratedString = new string(Module1.GetCString(Module1.GetTranslatedString(translatedString, ls.EGender.EGENDER_MASCULINE, ls.EGender.EGENDER_MASCULINE, true)));
            // Always reports success; nothing in this method checks for failure.
            return true;
        }

        /// <summary>
        /// Compiles to string.
        /// </summary>
        public sealed override string CompileToString()
		{
			// Null until LoadDefinition has run.
			return m_DecoratedString;
		}

		/// <summary>
		/// Gets the Owner.
		/// </summary>
		public JournalAbstractItem Owner
		{
			get { return m_Owner; }
		}

		/// <summary>
		/// Gets the DecoratedString.
		/// </summary>
		public string DecoratedString
		{
			get { return m_DecoratedString; }
		}

		/// <summary>
		/// Gets the Name.
		/// </summary>
		public override string Name
		{
			get { return "DecoratedStringField"; }
		}
    }
}
