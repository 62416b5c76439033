/*
 * Stores the placement and colours of a sphere-shaped gizmo: a position, a uniform scale and
 * per-axis extents, alongside raw engine pointers for a game object, a render view and a sphere
 * shape. The constructor only stores the render view and default values. Assigning FaceColor hands
 * off to UpdateMaterialColor, and both ReleaseResources and an explicit Dispose hand off to
 * Destroy.
 */
using System;
using System.Windows.Media;
using AlnoTix;

namespace DortaLor
{
    public partial class MSphereGizmo : IGizmo, IDisposable
    {
        #region Gizmo Data & Colors
        /// <summary>
        /// Both colors use alpha 51 out of 255, so the sphere faces draw at about 20 percent
        /// opacity.
        /// </summary>
        Color m_FaceColor = Color.FromArgb(51, 0, 0, 255);
        Color m_HoverColor = Color.FromArgb(51, 255, 255, 0);
        #endregion

        #region Unmanaged Types

        /// <summary>
        /// These pointers are unmanaged, so the garbage collector does not track them, and
        /// Dispose(true) is the path that reaches Destroy.
        /// </summary>
        unsafe ls.StandardGameObject* m_GameObject = null;
        unsafe ls.GameRenderView* m_GameRenderView = null;
        #endregion

        #region Managed Types
        /// <summary>
        /// Scale defaults to 1 and is stored exactly as given, with no range check, so a zero or
        /// negative value passes through unchanged.
        /// </summary>
        float m_Scale;

        AlnoTix.Matrix3 m_Rotation;
        BelraLor.Vector3 m_Position;
        /// <summary>
        /// Extents is a per-axis size kept separately from the single Scale factor; neither
        /// property changes the other.
        /// </summary>
        BelraLor.Vector3 m_Extents;
        #endregion

        #region Constructors

        /// <summary>
        /// Extents start at zero.
        /// </summary>
        public unsafe MSphereGizmo(ls.GameRenderView* renderView)
        {
            m_GameRenderView = renderView;
            m_Scale = 1.0f;
            m_Rotation = AlnoTix.Matrix3.Identity;
            m_Position = BelraLor.Vector3.Zero;
            m_Extents = BelraLor.Vector3.Zero;
        }

        private void ReleaseResources()
        {
            Destroy();
        }
        #endregion

        /// <summary>
        /// This field has no initializer, so it holds null until it is assigned.
        /// </summary>
        unsafe ls.Shape* m_Sphere;

        #region IGizmo Members

        public virtual BelraLor.Vector3 Position
        {
            get { return m_Position; }
            set { m_Position = value; }
        }

        /// <summary>
        /// The Rotation setter ignores its value, and Rotate does nothing, so this gizmo's rotation
        /// stays at identity.
        /// </summary>
        public virtual AlnoTix.Matrix3 Rotation
        {
            get { return m_Rotation; }
            set { }
        }

        public virtual float Scale
        {
            get { return m_Scale; }
            set { m_Scale = value; }
        }

        public virtual Color FaceColor
        {
            get { return m_FaceColor; }
            // Assigning FaceColor also refreshes the material, while assigning HoverColor only
            // stores the value.
            set
            {
                m_FaceColor = value;
                UpdateMaterialColor();
            }
        }

        public virtual Color HoverColor
        {
            get { return m_HoverColor; }
            set { m_HoverColor = value; }
        }

        public virtual BelraLor.Vector3 Extents
        {
            get { return m_Extents; }
            set { m_Extents = value; }
        }

        public virtual void ShowAxis(EGizmoAxis axis)
        {
        }

        public virtual void Rotate(AlnoTix.Matrix3 rot)
        {
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// A call with disposing false does nothing at all, so the unmanaged state is left
        /// untouched on that path.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Destroy();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // SuppressFinalize stops a finalizer from running later for an object that has already
            // been disposed.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
