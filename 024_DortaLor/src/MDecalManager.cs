using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// Keeps the decals of the level.
    /// </summary>
    public class MDecalManager : MGameObjectController
    {
    }
}
