/*
 * Undoable rename of a graph, swapping its Name with the stored name on every Do, Undo and Redo.
 */
namespace GraphLibrary.Commands
{
    using System;
    using BelraLor.Graph;
    using UiLibrary.Commands;

    public class RenameGraphCommand : Command
    {
        private readonly Graph graph;
        private string name;

        public RenameGraphCommand(Graph graph, string name)
            : base("Rename Node")
        {
            if (graph == null) {
                throw new ArgumentNullException("graph");
            }

            // Null and empty names are both rejected, each with ArgumentNullException.
            if (string.IsNullOrEmpty(name)) {
                throw new ArgumentNullException("name");
            }

            this.graph = graph;
            this.name = name;
        }

        public override void Do()
        {
            base.Do();
            RenameGraphItem();
        }

        public override void Undo()
        {
            RenameGraphItem();
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            RenameGraphItem();
        }

        private void RenameGraphItem()
        {
            // After Do the field holds the former name. Undo writes it back and stores the new
            // name again for Redo.
            var name = graph.Name;
            graph.Name = this.name;
            this.name = name;
        }
    }
}
