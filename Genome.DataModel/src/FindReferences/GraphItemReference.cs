/*
 * Wraps one graph item as a search hit; the display name is read from the item on each access, and
 * a null item is rejected when the reference is built.
 */
using System;
using BelraLor.Graph;

namespace Genome.DataModel.FindReferences
{
    /// <summary>
    /// A graph item found by the search.
    /// </summary>
    public sealed class GraphItemReference : Reference
    {
        public GraphItemReference(GraphItem graphItem)
        {
            if (graphItem == null) throw new ArgumentNullException(nameof(graphItem));
            GraphItem = graphItem;
        }

        public GraphItem GraphItem { get; }

        public override string Name => GraphItem.Name;
    }
}
