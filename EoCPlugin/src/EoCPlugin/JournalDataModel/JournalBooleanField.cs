using System;

namespace EoCPlugin.JournalDataModel
{
    /// <summary>
    /// A simple boolean value.
    /// </summary>
    public sealed class JournalBooleanField : JournalAbstractField
    {
        private JournalAbstractItem m_Owner;
        private bool m_Value;

        public JournalBooleanField(JournalAbstractItem owner)
        {
            m_Owner = owner;
        }

        /// <summary>
        /// Compiles to string.
        /// </summary>
        public sealed override string CompileToString()
		{
			// Produces "True" or "False" via Convert.ToString.
			return Convert.ToString(m_Value);
		}

		public sealed override void LoadFromString(string value)
		{
			bool result;
			m_Value = bool.TryParse(value, out result) && result;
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
		public bool Value
		{
			get { return m_Value; }

			set
			{
				// Equal values are ignored; assignment only happens on an actual change.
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
			// A fixed type label, the same for every instance.
			get { return "JournalBooleanField"; }
		}
    }
}
