/*
 * Abstract base for layout strategies tied to one GraphView; the constructor rejects a null view,
 * and subclasses implement PerformLayout using the protected reference.
 */
using System;

namespace GraphLibrary.MVVM.Views
{
    public abstract class LayoutManager
    {
        protected readonly GraphView GraphView;

        public abstract void PerformLayout();

        protected LayoutManager(GraphView graphView)
        {
            if(graphView == null)
            {
                throw new ArgumentNullException(nameof(graphView));
            }
            GraphView = graphView;
        }
    }
}
