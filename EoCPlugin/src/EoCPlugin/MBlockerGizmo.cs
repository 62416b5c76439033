/*
 * Gizmo for a blocker entity. It passes the entity to the base gizmo and reports a fixed gizmo
 * type, visual ID and display name.
 */
using DortaLor;

namespace EoCPlugin
{
    public class MBlockerGizmo : DortaLor.MEntityGizmo
    {
        public MBlockerGizmo(AlnoTix.Entity entity) :
            base(entity)
        {
        }

        public override EGizmoType GizmoType { get { return EGizmoType.VisualVFXGizmo; } }

        public override string VisualID { get { return "1d29c185-3558-47b1-b56a-267a2121114b"; } }

        public override string Name { get { return "Blocker Gizmo"; } }
    }
}
