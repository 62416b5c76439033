/*
 * Removes an item from a graph's item list as an undoable command and remembers the item's index,
 * so Undo reinserts it at the same position.
 */
using UiLibrary.Commands;
using BelraLor.Graph;

namespace GraphLibrary.Commands
{
    public class DeleteGraphItemCommand : Command
    {
        private readonly Graph graph;

        private readonly GraphItem graphItem;

        private int itemIndex;

        public DeleteGraphItemCommand(Graph graph, GraphItem graphItem) : base("Delete Node", true)
        {
            this.graph = graph ?? throw new System.ArgumentNullException(nameof(graph));
            this.graphItem = graphItem ?? throw new System.ArgumentNullException(nameof(graphItem));
        }

        public override void Do()
        {
            base.Do();
            itemIndex = graph.Items.IndexOf(graphItem);
            graph.Items.Remove(graphItem);
        }

        public override void Undo()
        {
            graph.Items.Insert(itemIndex, graphItem);
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            // Redo removes by the recorded position rather than by item, so the list must be as
            // Undo left it.
            graph.Items.RemoveAt(itemIndex);
        }
    }
}
