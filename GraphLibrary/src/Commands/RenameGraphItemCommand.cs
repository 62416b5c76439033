/*
 * Undoable rename of a graph item. After each Name swap, it also reassigns the names of the items
 * in the same owner that have a child graph.
 */
namespace GraphLibrary.Commands
{
    using System;
    using System.Linq;
    using BelraLor.Graph;
    using UiLibrary.Commands;

    public class RenameGraphItemCommand : Command
    {
        private readonly GraphItem graphItem;
        private string name;

        public RenameGraphItemCommand(GraphItem graphItem, string name)
            : base("Rename Node")
        {
            if (graphItem == null) {
                throw new ArgumentNullException("graphItem");
            }

            // Null and empty names are both rejected with ArgumentNullException.
            if (string.IsNullOrEmpty(name)) {
                throw new ArgumentNullException("name");
            }

            this.graphItem = graphItem;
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
            var name = graphItem.Name;
            graphItem.Name = this.name;
            this.name = name;

            UpdateGraphNames();
        }

        private void UpdateGraphNames()
        {
            // An item without an owner has no sibling items to reassign.
            if (graphItem.Owner == null) {
                return;
            }

            foreach (var item in graphItem.Owner.Items.Where(x => x.ChildGraph != null)) {
                // Assigns each item with a ChildGraph its own current Name, so the value itself
                // does not change.
                item.Name = item.Name;
            }
        }
    }
}
