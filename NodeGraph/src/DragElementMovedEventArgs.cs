using System;

namespace NodeGraph
{
    /// <summary>
    /// A class that provides data for the DragElementMoved event of the Graph class
	/// </summary>
    public sealed class DragElementMovedEventArgs : EventArgs
    {
        /// <summary>
        /// The deltas are the movement for this step in graph units, not a total since the drag
        /// began.
        /// </summary>
        public DragElementMovedEventArgs( UIElement dragElement, float deltaX, float deltaY )
        {
            DragElement = dragElement;
            DeltaX = deltaX;
            DeltaY = deltaY;
        }

        /// <summary>
        /// Gets a value indicating the drag element
        /// </summary>
        public UIElement DragElement { get; private set; }

        /// <summary>
        /// Gets a value indicating the horizontal distance the element was moved
        /// </summary>
        public float DeltaX { get; private set; }

        /// <summary>
        /// Gets a value indicating the vertical distance the element was moved
        /// </summary>
        public float DeltaY { get; private set; }
    }
}
