using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// The gizmo of one point of a spline.
    /// </summary>
    public class MSplinePointGizmo : System.IDisposable
    {
    }
}
