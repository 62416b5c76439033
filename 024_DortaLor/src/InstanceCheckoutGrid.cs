using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// The cells of the level the instance checkout works on.
    /// </summary>
    public class InstanceCheckoutGrid
    {
    }
}
