using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// Visibility and axis picking of the gizmo; the engine draws its shapes.
    /// </summary>
    public partial class MScaleGizmo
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

        public virtual void Rotate(Matrix3 rot)
        {
            m_Rotation = Rotation * rot;
        }
    }
}
