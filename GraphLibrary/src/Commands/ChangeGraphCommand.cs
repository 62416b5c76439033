/*
 * Undoable switch of the document's current graph, done as a swap. The field holds the graph to
 * show next; each Process puts it into the document and keeps the graph it replaced. Do and Redo
 * call the base first, and Undo calls it last.
 */
namespace GraphLibrary.Commands
{
    using System;
    using Documents;
    using BelraLor.Graph;
    using UiLibrary.Commands;

    public class ChangeGraphCommand : InsignificantCommand
    {
        private Graph currentGraph;
        private readonly GraphDocument graphDocument;

        public ChangeGraphCommand(Graph currentGraph, GraphDocument graphDocument)
            : base("Change graph")
        {
            if (currentGraph == null) {
                throw new ArgumentNullException("currentGraph");
            }

            if (graphDocument == null) {
                throw new ArgumentNullException("graphDocument");
            }

            this.currentGraph = currentGraph;
            this.graphDocument = graphDocument;
        }

        public override void Do()
        {
            base.Do();
            Process();
        }

        public override void Undo()
        {
            Process();
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            Process();
        }

        private void Process()
        {
            // For example, with the document on G1 and the command built with G2, Do shows G2 and
            // stores G1, and Undo shows G1 and stores G2.
            var oldGraph = graphDocument.CurrentGraph;
            graphDocument.CurrentGraph = currentGraph;
            currentGraph = oldGraph;
        }
    }
}
