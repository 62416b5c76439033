namespace EoCPlugin.JournalDataModel
{
    /// <summary>
    /// Base of every node of the journal data: projects, containers, journal items and fields.
    /// </summary>
    public abstract class JournalAbstractItem
    {
        /// <summary>
        /// Gets the Name shown for the item.
        /// </summary>
        public abstract string Name { get; }
    }
}
