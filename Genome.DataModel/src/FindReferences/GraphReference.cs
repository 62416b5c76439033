/*
 * Wraps a graph as the parent entry of search hits. Its name is the graph's full name read on each
 * access, and IsExpanded starts as true and is its only mutable state.
 */
using System;
using BelraLor.Graph;

namespace Genome.DataModel.FindReferences
{
    /// <summary>
    /// Groups the references found in one graph.
    /// </summary>
    public sealed class GraphReference : Reference
    {
        public GraphReference(Graph graph)
        {
            if (graph == null) throw new ArgumentNullException(nameof(graph));
            Graph = graph;
        }

        public Graph Graph { get; }

        public bool IsExpanded { get; set; } = true;

        public override string Name => Graph.FullName;
    }
}
