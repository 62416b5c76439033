using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// The entities of the levels of the module, read without loading the levels.
    /// </summary>
    public class MLevelCache
    {
        public delegate void EntityCallback(Entity entity);
    }
}
