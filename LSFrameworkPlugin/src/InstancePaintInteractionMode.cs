using System;
using AlnoTix;

namespace DortaLor
{
    /// <summary>
    /// Paints instances onto the ground under the mouse.
    /// </summary>
    public partial class InstancePaintInteractionMode : LookInteractionMode
    {
        public InstancePaintInteractionMode(object senderToListenTo)
            : base(senderToListenTo)
        {
        }

        public override string Name
        {
            get { return "Instance Paint"; }
        }
    }
}
