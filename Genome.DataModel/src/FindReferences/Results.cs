namespace Genome.DataModel.FindReferences
{
    /// <summary>
    /// The results of the last find-references search of a blueprint.
    /// </summary>
    public sealed class Results
    {
        public ReferenceContainer ReferenceContainer { get; } = new ReferenceContainer();
    }
}
