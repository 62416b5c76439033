using System;
using AlnoTix;

namespace DortaLor
{
    /// <summary>
    /// Aligns the selected instances to the ground under them.
    /// </summary>
    public partial class InstanceAlignInteractionMode : LookInteractionMode
    {
        public InstanceAlignInteractionMode(object senderToListenTo)
            : base(senderToListenTo)
        {
        }

        public override string Name
        {
            get { return "Instance Align"; }
        }
    }
}
