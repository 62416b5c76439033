using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// The animations of an animation set resource, by subset.
    /// </summary>
    public unsafe class AnimationSet
    {
    }
}
