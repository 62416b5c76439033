using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// The speakers of a translated string.
    /// </summary>
    public class MSpeakerList
    {
    }
}
