/*
 * Base for mouse-drag interactions on a GraphView: subclasses implement start, move, end and
 * cancel steps, and each works through the view passed to the constructor.
 */
using System.Windows.Input;
using GraphLibrary.MVVM.Views;

namespace GraphLibrary.Behaviors
{
    public abstract class Behavior
    {
        protected readonly GraphView view;

        public abstract void StartDragging(MouseEventArgs e);
        public abstract void DragMouse(MouseEventArgs e);
        public abstract void EndDragging(MouseEventArgs e);
        public abstract void CancelDragging();

        protected Behavior(GraphView view)
        {
            this.view = view;
        }
    }
}
