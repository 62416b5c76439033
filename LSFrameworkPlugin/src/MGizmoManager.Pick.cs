using System.Collections.Generic;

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
        /// The nearest gizmo the ray meets, of the five kinds that BoxPick asks; a miss when it meets none.
        /// </summary>
        public virtual PickResult Pick(Ray ray, bool bPickVisual, int types, bool bIgnoreDetached = false)
        {
            PickResult nearest = new PickResult();
            foreach (IList<MEntityGizmo> gizmos in new[] { m_LightGizmos, m_DecalGizmos, m_WallConstructionGizmos, m_TriggerGizmos, m_ParticleGizmos })
            {
                foreach (MEntityGizmo gizmo in gizmos)
                {
                    PickResult hit = gizmo.Pick(ray);
                    if (hit.Hit && (!nearest.Hit || hit.Distance < nearest.Distance))
                        nearest = hit;
                }
            }
            return nearest;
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
