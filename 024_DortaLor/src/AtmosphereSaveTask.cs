using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// Saves the atmospheres when the save service runs its tasks.
    /// </summary>
    public class AtmosphereSaveTask : AlnoTix.SaveTask
    {
    }
}
