using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// Aligns the selected instances to the ground.
    /// </summary>
    public class InstanceAlignInteractionMode : AlnoTix.BaseInteractionMode
    {
    }
}
