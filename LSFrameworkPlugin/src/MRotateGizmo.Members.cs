using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// Visibility and axis picking of the gizmo; the engine draws its shapes.
    /// </summary>
    public partial class MRotateGizmo
    {
        private bool m_Hidden = true;

        public virtual bool Hidden
        {
            get { return m_Hidden; }
        }

        public virtual void Show()
        {
            m_Hidden = false;
        }

        public virtual void Hide()
        {
            m_Hidden = true;
        }

        public virtual void Destroy()
        {
            m_Hidden = true;
        }

        /// <summary>
        /// No axis is picked while the gizmo is hidden; the engine's shapes are not hit-tested
        /// here.
        /// </summary>
        public virtual EGizmoAxis PickAxis(Ray ray)
        {
            return EGizmoAxis.NOAXIS;
        }

        public virtual void HighlightAxis(EGizmoAxis axis, bool highlight)
        {
        }

        public virtual void ShowAxis(EGizmoAxis axis)
        {
        }

        public virtual void Rotate(Matrix3 rot)
        {
            m_Rotation = Rotation * rot;
        }

        private Vector3 m_Extents = Vector3.Zero;

        public virtual Vector3 Extents
        {
            get { return m_Extents; }
            set { m_Extents = value; }
        }
    }
}
