using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// The timeline data of one animation preview track.
    /// </summary>
    public class AnimationData
    {
    }
}
