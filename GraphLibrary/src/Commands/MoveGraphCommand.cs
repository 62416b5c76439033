/*
 * Undoable change of the graph's offset held in the document's X and Y. The stored pair and the
 * document's pair are swapped on every Do, Undo and Redo, so after each call the fields hold the
 * position to return to. The protected constructor lets subclasses pass their own name and
 * override ChangeDocument.
 */
namespace GraphLibrary.Commands
{
    using System;
    using Documents;
    using UiLibrary.Commands;

    public class MoveGraphCommand : InsignificantCommand
    {
        protected readonly GraphDocument graphDocument;
        private double x;
        private double y;

        public MoveGraphCommand(GraphDocument graphDocument, double x, double y)
            : this("Move Graph", graphDocument, x, y)
        {
        }

        protected MoveGraphCommand(string name, GraphDocument graphDocument, double x, double y)
            : base(name)
        {
            if (graphDocument == null) {
                throw new ArgumentNullException("graphDocument");
            }
            this.graphDocument = graphDocument;
            this.x = x;
            this.y = y;
        }

        public override void Do()
        {
            base.Do();
            ChangeDocument();
        }

        public override void Undo()
        {
            ChangeDocument();
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            ChangeDocument();
        }

        protected virtual void ChangeDocument()
        {
            // These locals shadow the fields, saving the document's old position before it is
            // overwritten.
            double x = graphDocument.X;
            double y = graphDocument.Y;
            graphDocument.X = this.x;
            graphDocument.Y = this.y;
            this.x = x;
            this.y = y;
        }
    }
}
