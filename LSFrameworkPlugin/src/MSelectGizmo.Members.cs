using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// Visibility and axis picking of the gizmo; the engine draws its shapes.
    /// </summary>
    public partial class MSelectGizmo
    {
        public virtual void ShowAxis(EGizmoAxis axis)
        {
        }

        private Vector3 m_Extents = Vector3.Zero;

        public virtual Vector3 Extents
        {
            get { return m_Extents; }
            set { m_Extents = value; }
        }
    }
}
