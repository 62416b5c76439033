using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// A decal of the level.
    /// </summary>
    public abstract class MDecal : MGameObjectTemplate
    {
    }
}
