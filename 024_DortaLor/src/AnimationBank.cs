using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// The animations a visual resource can play.
    /// </summary>
    public class AnimationBank
    {
    }
}
