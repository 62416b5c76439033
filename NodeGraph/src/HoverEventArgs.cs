using System;

namespace NodeGraph
{
    /// <summary>
    /// The event data for a Node's Hover Event.
    /// </summary>
    public sealed class HoverEventArgs : EventArgs
    {
        /// <summary>
        /// Carries both the new and the previous hover element, so a handler can update the
        /// highlight on each from one event.
        /// </summary>
        public HoverEventArgs(UIElement newElement, UIElement oldElement)
        {
            HoverElement           = newElement;
            PreviousHoverElement   = oldElement;
        }

        /// <summary>
        /// The current Hover UIElement.
        /// </summary>
        public UIElement HoverElement { get; private set; }

        /// <summary>
        /// The previous Hover UIElement.
        /// </summary>
        public UIElement PreviousHoverElement { get; private set; }
    }
}
