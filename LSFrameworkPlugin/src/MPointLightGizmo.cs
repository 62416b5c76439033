using System;

namespace DortaLor
{
    /// <summary>
    /// The gizmo of a point light in the resource preview.
    /// </summary>
    public class MPointLightGizmo : IDisposable
    {
        public void Dispose()
        {
        }
    }
}
