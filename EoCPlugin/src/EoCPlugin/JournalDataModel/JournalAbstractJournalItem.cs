namespace EoCPlugin.JournalDataModel
{
    /// <summary>
    /// Base item that features an index.
    /// </summary>
    public abstract class JournalAbstractJournalItem : JournalAbstractItem
	{
		/// <summary>
		/// Has no setter here, so it keeps the value it was given at construction.
		/// </summary>
		private uint m_Index;

		protected JournalAbstractJournalItem(uint index)
		{
			m_Index = index;
		}

		/// <summary>
		/// Gets the index.
		/// </summary>
		public uint Index
		{
			get { return m_Index; }
		}
	}
}
