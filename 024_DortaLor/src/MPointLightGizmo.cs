using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// The gizmo of a point light in the resource preview.
    /// </summary>
    public class MPointLightGizmo : System.IDisposable
    {
    }
}
