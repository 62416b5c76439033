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

        public JournalDecoratedStringField(JournalAbstractItem owner)
        {
            m_Owner = owner;
        }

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

		public sealed override void LoadFromString(string value)
		{
			m_DecoratedString = value;
		}

		/// <summary>
		/// Gets the Owner.
		/// </summary>
		/// <summary>
		/// Shows the translated text of another key: the reference text that the game's
		/// translated strings give for it, none while it has none.
		/// </summary>
		public unsafe void Refresh(string key)
		{
			m_DecoratedString = Module1.GetTranslatedStringFromKey(key);
		}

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
