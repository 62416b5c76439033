using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// Keeps the references of the level.
    /// </summary>
    public class MReferenceManager : MGameObjectController
    {
    }
}
