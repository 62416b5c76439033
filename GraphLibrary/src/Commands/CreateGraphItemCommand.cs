/*
 * Creates a graph item as an undoable command by setting its Owner to the target graph. It then
 * renumbers z-indices so the new item sits on top; Undo clears Owner and Redo repeats the
 * creation.
 */
using System.Linq;
using UiLibrary.Commands;
using BelraLor;
using BelraLor.Graph;

namespace GraphLibrary.Commands
{
    public class CreateGraphItemCommand : Command
	{
		public Graph Graph { get; }

		public GraphItem GraphItem { get; }

        public CreateGraphItemCommand(Graph graph, GraphItem graphItem) : this(graph, graphItem, "Create Graph Node")
		{
		}

		public CreateGraphItemCommand(Graph graph, GraphItem graphItem, string name) : base(name, true)
		{
			Graph = graph ?? throw new System.ArgumentNullException(nameof(graph));
            GraphItem = graphItem ?? throw new System.ArgumentNullException(nameof(graphItem));
        }

		public override void Do()
		{
			base.Do();
            ProcessCommand();
        }

        public override void Undo()
		{
			GraphItem.Owner = null;
			base.Undo();
		}

		public override void Redo()
		{
			base.Redo();
            ProcessCommand();
        }

        private void ProcessCommand()
        {
            GraphItem.Owner = Graph;
            // Renumbers the items 0, 1, 2, … in the order SortBy gives for a ZIndex comparison, so
            // gaps close: indices 3, 7, 9 become 0, 1, 2.
            var itemsTemp = Graph.ItemsContainer.Items.SortBy((item1, item2) => item1.ZIndex.CompareTo(item2.ZIndex)).ToList();
            for (int i = 0; i < itemsTemp.Count; i++)
            {
                itemsTemp[i].ZIndex = i;
            }

            GraphItem.ZIndex = Graph.Items.Count - 1;
        }
    }
}
