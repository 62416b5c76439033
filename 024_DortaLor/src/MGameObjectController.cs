using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// Keeps the game objects of one kind in the level.
    /// </summary>
    public class MGameObjectController : AlnoTix.EntityController
    {
    }
}
