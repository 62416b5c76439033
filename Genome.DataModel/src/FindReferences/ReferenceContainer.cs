using System.Collections.Generic;
using System.Linq;

namespace Genome.DataModel.FindReferences
{
    /// <summary>
    /// A list of references; each reference holds its own container of nested references.
    /// </summary>
    public sealed class ReferenceContainer
    {
        public List<Reference> References { get; } = new List<Reference>();

        /// <summary>
        /// Every reference of the tree, depth first.
        /// </summary>
        public IEnumerable<Reference> AllReferences =>
            References.SelectMany(reference => new[] { reference }.Concat(reference.ReferenceContainer.AllReferences));

        public void Clear()
        {
            References.Clear();
        }
    }
}
