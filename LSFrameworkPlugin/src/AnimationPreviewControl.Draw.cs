/*
 * Draws itself by passing the graphics, its Name, the selection flag and the alpha to the wrapped
 * control.
 */
using System.Drawing;
using Synchronization.Controls;

namespace DortaLor
{
    public partial class AnimationPreviewControl
    {
        public virtual void Draw(Graphics graphics, bool bSelected, byte bAlpha, SynchControl parentControl)
        {
            m_WrappedControl.Draw(graphics, Name, bSelected, bAlpha);
        }
    }
}
