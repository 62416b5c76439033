using System.Runtime.InteropServices;

namespace EoCPlugin.JournalDataModel
{
    /// <summary>
    /// A journal string field.
    /// </summary>
    public sealed class JournalStringField : JournalAbstractField
    {
        private JournalAbstractItem m_Owner;
        private string m_Value;

        /// <summary>
        /// Loads definition.
        /// </summary>
        /// <param name="value"> The FixedString </param>
        public JournalStringField(JournalAbstractItem owner)
        {
            m_Owner = owner;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool LoadDefinition(ls.FixedString* value)
        {
            // The native fixed string is copied into a new managed string.
            m_Value = new string(Module1.GetFixedString(value));
            // Always reports success.
            return true;
        }

        /// <summary>
        /// Compiles to string.
        /// </summary>
        public sealed override string CompileToString()
		{
			return m_Value;
		}

		public sealed override void LoadFromString(string value)
		{
			m_Value = value;
		}

		/// <summary>
		/// Gets the Owner.
		/// </summary>
		public JournalAbstractItem Owner
		{
			get { return m_Owner; }
		}

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		public string Value
		{
			get { return m_Value; }

			set
			{
				// Equal strings are ignored; assignment only happens on an actual change.
				if(m_Value != value)
				{
					m_Value = value;
				}
			}
		}

		/// <summary>
		/// Gets the Name.
		/// </summary>
		public override string Name
		{
			get { return "JournalStringField"; }
		}
    }
}
