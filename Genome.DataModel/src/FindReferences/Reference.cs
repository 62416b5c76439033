namespace Genome.DataModel.FindReferences
{
    /// <summary>
    /// One row of the find-references results.
    /// </summary>
    public abstract class Reference
    {
        public abstract string Name { get; }

        public bool IsSelected { get; set; }

        public ReferenceContainer ReferenceContainer { get; } = new ReferenceContainer();
    }
}
