/*
 * Insignificant command that sets a GenomeGraph's IsSelected to true on Do and Redo and to false
 * on Undo, each before calling the base method. The prior value is not saved, so Undo always
 * clears it.
 */
using System;
using Genome.DataModel;
using UiLibrary.Commands;

namespace Genome.AnimEditor.Commands
{
    internal class SelectGraphCommand : InsignificantCommand
    {
        private readonly GenomeGraph mGraph;

        public SelectGraphCommand(GenomeGraph graph) : base("Select graph")
        {
            if (graph == null)
                throw new ArgumentNullException("graph");

            mGraph = graph;
        }

        public override void Do()
        {
            mGraph.IsSelected = true;

            base.Do();
        }

        public override void Undo()
        {
            mGraph.IsSelected = false;

            base.Undo();
        }

        public override void Redo()
        {
            mGraph.IsSelected = true;

            base.Redo();
        }
    }

}
