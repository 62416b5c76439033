/*
 * Undoable selection of one graph model item through its Selected flag, the counterpart of
 * DeselectGraphItemCommand.
 */
namespace GraphLibrary.Commands
{
    using System;
    using BelraLor.Graph;
    using UiLibrary.Commands;

    public class SelectGraphItemCommand : InsignificantCommand
    {
        private readonly GraphItem graphItem;

        public SelectGraphItemCommand(GraphItem graphItem)
            : base("Select Node")
        {
            if (graphItem == null) {
                throw new ArgumentNullException("graphItem");
            }
            this.graphItem = graphItem;
        }

        public override void Do()
        {
            base.Do();
            graphItem.Selected = true;
        }

        public override void Undo()
        {
            // Undo always clears Selected rather than restoring a recorded prior value, so an item
            // already selected before Do ends up deselected.
            graphItem.Selected = false;
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            graphItem.Selected = true;
        }
    }
}
