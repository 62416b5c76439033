/*
 * Collapses one graph as an InsignificantCommand by setting its IsCollapsed flag to true on Do and
 * Redo and to false on Undo.
 */
using System;
using Genome.DataModel;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    internal class CollapseGraphCommand : InsignificantCommand
    {
        private readonly GenomeGraph graph;

        public CollapseGraphCommand(GenomeGraph graph)
            : base("Collapse graph")
        {
            if (graph == null)
            {
                throw new ArgumentNullException("graph");
            }

            this.graph = graph;
        }

        public override void Do()
        {
            this.graph.IsCollapsed = true;
            base.Do();
        }

        /// <summary>
        /// Undo writes false without reading the earlier flag, so the graph ends up expanded
        /// whatever its state was before Do.
        /// </summary>
        public override void Undo()
        {
            this.graph.IsCollapsed = false;
            base.Undo();
        }

        public override void Redo()
        {
            this.graph.IsCollapsed = true;
            base.Redo();
        }
    }
}
