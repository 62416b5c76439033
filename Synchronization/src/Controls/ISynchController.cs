/*
 * Click and scroll handlers for zooming and scrolling, plus write-only setters for the play
 * position and dragging flag.
 */
using System;
namespace Synchronization.Controls
{
    public interface ISynchController
    {
        void scaleDown_Click(object sender, EventArgs e);
        void scaleUp_Click(object sender, EventArgs e);
        void horizontalScrollBar_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e);
        int PlayPosition { set; }
        bool PlayPositionDragged { set; } 
    }
}
