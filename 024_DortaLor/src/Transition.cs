using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// The transition between two animations of a visual, as the animation editor shows it.
    /// </summary>
    public abstract class Transition
    {
    }
}
