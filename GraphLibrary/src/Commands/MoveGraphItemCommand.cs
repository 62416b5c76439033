/*
 * Undoable move of one graph model item to given coordinates. Each ApplyMove exchanges the item's
 * X and Y with the stored pair. An item at (10, 20) moved to (50, 20) stores (10, 20) after Do,
 * and after Undo it is back at (10, 20) with (50, 20) stored again.
 */
namespace GraphLibrary.Commands
{
    using System;
    using BelraLor.Graph;
    using UiLibrary.Commands;

    public class MoveGraphItemCommand : Command
    {
        private readonly GraphItem graphItem;
        private float x;
        private float y;

        public MoveGraphItemCommand(GraphItem graphItem, float x, float y)
            : base("Move Node", true)
        {
            if (graphItem == null) {
                throw new ArgumentNullException("graphItem");
            }

            this.graphItem = graphItem;
            this.x = x;
            this.y = y;
        }

        public override void Do()
        {
            base.Do();
            ApplyMove();
        }

        public override void Undo()
        {
            ApplyMove();
            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            ApplyMove();
        }

        private void ApplyMove()
        {
            float x = graphItem.X;
            float y = graphItem.Y;
            graphItem.X = this.x;
            graphItem.Y = this.y;
            this.x = x;
            this.y = y;
        }
    }
}
