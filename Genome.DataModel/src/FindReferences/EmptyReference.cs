namespace Genome.DataModel.FindReferences
{
    /// <summary>
    /// Stands in the results when the search found nothing.
    /// </summary>
    public sealed class EmptyReference : Reference
    {
        public override string Name => "No references found";
    }
}
