using AlnoTix;

namespace DortaLor
{
    /// <summary>
    /// Raised when the gizmos of one kind are shown or hidden.
    /// </summary>
    public delegate void GizmoVisibilityChangedHandler(EGizmoType gizmoType, bool visible);

    public partial class MGizmoManager
    {
        public event GizmoVisibilityChangedHandler GizmoVisibilityChanged;

        private void OnGizmoVisibilityChanged(EGizmoType gizmoType, bool visible)
        {
            if (GizmoVisibilityChanged != null)
                GizmoVisibilityChanged(gizmoType, visible);
        }

        /// <summary>
        /// Gizmos are picked by box only: a ray hits none of them.
        /// </summary>
        public virtual PickResult Pick(Ray ray, bool bPickVisual, int types, bool bIgnoreDetached = false)
        {
            return new PickResult();
        }

        /// <summary>
        /// Adds the gizmo under its own kind.
        /// </summary>
        public bool AddGizmo(MEntityGizmo gizmo)
        {
            return AddGizmo(gizmo, gizmo.GizmoType);
        }

        public bool RemoveGizmo(MEntityGizmo gizmo)
        {
            return RemoveGizmo(gizmo, gizmo.GizmoType);
        }
    }
}
