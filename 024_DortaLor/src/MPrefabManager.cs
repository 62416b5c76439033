using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// Keeps the prefabs of the level.
    /// </summary>
    public class MPrefabManager : MGameObjectController
    {
    }
}
