using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// An action template a visual resource adds for one of its animations.
    /// </summary>
    public class MCustomActionTemplate
    {
    }
}
