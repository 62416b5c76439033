using System;

namespace NodeGraph
{
    /// <summary>
    /// The event data for a Node's Focus Event.
    /// </summary>
    public sealed class FocusEventArgs : EventArgs
    {
        /// <summary>
        /// Carries the element that now has focus; the value cannot change after construction.
        /// </summary>
        public FocusEventArgs(UIElement focusElement)
        {
            FocusElement = focusElement;
        }

        /// <summary>
        /// The current focused UIElement ...
        /// </summary>
        public UIElement FocusElement { get; private set; }
    }
}
