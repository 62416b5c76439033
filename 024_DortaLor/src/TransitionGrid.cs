using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// The transitions between the animations of a visual.
    /// </summary>
    public class TransitionGrid
    {
    }
}
