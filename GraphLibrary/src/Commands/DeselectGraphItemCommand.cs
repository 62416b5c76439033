/*
 * Undoable deselection of one graph model item through its Selected flag.
 */
namespace GraphLibrary.Commands
{
    using System;
    using BelraLor.Graph;
    using UiLibrary.Commands;

    public class DeselectGraphItemCommand : InsignificantCommand
    {
        private readonly GraphItem graphItem;

        public DeselectGraphItemCommand(GraphItem graphItem)
            : base("Deselect Node")
        {
            if (graphItem == null) {
                throw new ArgumentNullException("graphItem");
            }
            this.graphItem = graphItem;
        }

        public override void Do()
        {
            base.Do();
            graphItem.Selected = false;
        }

        public override void Undo()
        {
            // Undo sets Selected to true regardless of the item's state before Do. No prior value
            // is recorded.
            graphItem.Selected = true;
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            graphItem.Selected = false;
        }
    }
}
