using DortaLor;

namespace EoCPlugin
{
    /// <summary>
    /// The camera gizmo of a start or teleport trigger: it shows the direction the camera faces
    /// after the teleport.
    /// </summary>
    public class MTeleportTriggerGizmo : MTriggerGizmo
    {
        private const string CameraVisualID = "673357fb-f740-4284-81b2-7b1daec56ebc";

        public MTeleportTriggerGizmo(MEoCTrigger trigger)
            : base(trigger, CameraVisualID)
        {
        }

        /// <summary>
        /// Shown and hidden with the camera rotation gizmos, not with the trigger gizmos.
        /// </summary>
        public override EGizmoType GizmoType => EGizmoType.CameraRotateGizmo;
    }
}
