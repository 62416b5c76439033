using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// Paints instances onto the ground.
    /// </summary>
    public class InstancePaintInteractionMode : AlnoTix.BaseInteractionMode
    {
    }
}
