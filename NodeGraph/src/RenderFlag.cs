using System;

namespace NodeGraph
{
    /// <summary>
    /// Visual state of the elements in node graph.
    /// </summary>
    [Flags]
    public enum RenderFlag
    {
        /// <summary>
        /// Each state is its own bit, so several can be combined and tested with masks.
        /// </summary>
        Default     = 0x00,
        Connected   = 0x01,
        Hover       = 0x02,
        DraggedOver = 0x04,
        Dragging    = 0x08,
        Focus       = 0x10,
        Terminal    = 0x20,
        Merged      = 0x40,

        // the names the dialog editor uses for the same states
        Selected                 = Focus,
        Highlighted              = Focus,
        UC_RENDER_FLAG_HIGHLIGHT = Focus,
        MouseOverHighlight       = Hover,
        NODE_DISABLED_FLAG       = 0x80,
    }
}
