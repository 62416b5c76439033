/*
 * Expands one graph by clearing IsCollapsed on Do and Redo and setting it on Undo, with the base
 * command called after each change.
 */
using System;
using Genome.DataModel;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    class ExpandGraphCommand : InsignificantCommand
    {
        private readonly GenomeGraph graph;

        public ExpandGraphCommand(GenomeGraph graph)
            : base("Expand graph")
        {
            if (ReferenceEquals(graph, null))
            {
                throw new ArgumentNullException("graph");
            }

            this.graph = graph;
        }

        public override void Do()
        {
            this.graph.IsCollapsed = false;
            base.Do();
        }

        /// <summary>
        /// Undo writes true rather than a saved earlier value, so it expects the graph to have been
        /// collapsed when Do ran.
        /// </summary>
        public override void Undo()
        {
            this.graph.IsCollapsed = true;
            base.Undo();
        }

        public override void Redo()
        {
            this.graph.IsCollapsed = false;
            base.Redo();
        }
    }
}
