using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// Keeps the dummies of the level.
    /// </summary>
    public class MDummyManager : MGameObjectController
    {
    }
}
