using System;
using ls;
using BelraLor;
using BelraLor.Helpers;
using AlnoTix;
using System.Windows.Media;
using System.Diagnostics.CodeAnalysis;

using Vector3 = BelraLor.Vector3;

namespace DortaLor
{
	/// <summary>
    /// Shape gizmo providing a representation of a Cylinder
    /// </summary>
	public partial class MCylinderGizmo : IGizmo, IDisposable
    {
        #region Private Members
        /// <summary>
        /// The color of the faces of the cylinder
        /// </summary>
        private System.Windows.Media.Color m_FaceColor = System.Windows.Media.Color.FromArgb(51, 0, 0, 255);

        /// <summary>
        /// The color of the faces of the cylinder when hovered over
        /// </summary>
        private System.Windows.Media.Color m_HoverColor = System.Windows.Media.Color.FromArgb(51, 255, 255, 0);

        /// <summary>
        /// The game object ID for the gizmo
        /// </summary>
        private unsafe StandardGameObject* m_GameObject;

        /// <summary>
        /// The game render view used to create the gizmo
        /// </summary>
        private unsafe GameRenderView* m_GameRenderView;

        /// <summary>
        /// The scale of the gizmo
        /// </summary>
        private float m_Scale;

        /// <summary>
        /// The roation of the gizmo
        /// </summary>
        private Matrix3 m_Rotation;

        /// <summary>
        /// The positon of the gizmo
        /// </summary>
        private Vector3 m_Position;

        /// <summary>
        /// The dimensions of the gizmo
        /// </summary>
        private Vector3 m_Extents;

        /// <summary>
        /// Flag to indicate whether the bottom axis should be enabled
        /// </summary>
        private bool m_BottomAxisEnabled = true;

        /// <summary>
        /// Native shapes for the top, side and bottom of the cylinder; this part shows no
        /// assignments to them.
        /// </summary>
        private unsafe Shape* m_CylinderTop;

        private unsafe Shape* m_CylinderSide;

        private unsafe Shape* m_CylinderBottom;
        #endregion

        #region Constructor
        public unsafe MCylinderGizmo(GameRenderView* renderView)
        {
            // The native game object starts out null; the render view pointer is borrowed and is
            // not released by this class.
            m_GameObject = null;
            m_GameRenderView = renderView;
            m_Scale = 1.0f;
            m_BottomAxisEnabled = true;
            m_Rotation = Matrix3.Identity;
            m_Position = Vector3.Zero;
            // The extents start at zero, so the gizmo has no size until extents are applied.
            m_Extents = Vector3.Zero;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Accessor for positon of the shape
        /// </summary>
        virtual public Vector3 Position
        {
            get { return m_Position; }
            set { m_Position = value; }
        }

        /// <summary>
        /// Accessor for the rotation of the shape
        /// </summary>
        virtual public Matrix3 Rotation
        {
            get { return m_Rotation; }
            // The setter ignores the value, so assigned rotations are discarded and the getter
            // returns the stored value.
            set { }
        }

        /// <summary>
        /// Accessor for the scale of the shape
        /// </summary>
        virtual public float Scale
        {
            get { return m_Scale; }
            set { m_Scale = value; }
        }

        /// <summary>
        /// The color of the cylinder faces
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "uint", Justification = "Do we really want to rename properties of this framework?"), SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "Do we really want to rename properties of this framework?")]
        virtual public Color FaceColor
        {
            get { return m_FaceColor; }
            set
            {
                m_FaceColor = value;
                // Changing the face color pushes it to the material straight away; setting
                // HoverColor only stores the value.
                UpdateMaterialColor();
            }
        }

        /// <summary>
        /// The color of the face when the face is hovered
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "uint", Justification = "Do we really want to rename properties of this framework?"), SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "uint", Justification = "Do we really want to rename properties of this framework?"), SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "Do we really want to rename properties of this framework?")]
        virtual public Color HoverColor
        {
            get { return m_HoverColor; }
            set
            {
                m_HoverColor = value;
            }
        }

        /// <summary>
        /// Get the extents of the gizmo
        /// </summary>
        virtual public Vector3 Extents
        {
            get { return m_Extents; }
            set { m_Extents = value; }
        }

        /// <summary>
        /// Enable or disable the bottom axis
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "uint", Justification = "Do we really want to rename properties of this framework?"), SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "Do we really want to rename properties of this framework?")]
        public Boolean BottomAxisEnabled
        {
            get { return m_BottomAxisEnabled; }
            set
            {
                m_BottomAxisEnabled = value;
            }
        }
        #endregion
        #region Protected Members
        // Show the pivot point of the extents
        virtual public void ShowAxis(EGizmoAxis axis)
        {
            // do nothing for the cylinder
        }

        /// <summary>
        /// Rotate the whole gizmo
        /// </summary>
        /// <param name="rot">The rotation matrix to use</param>
        virtual public void Rotate(Matrix3 rot)
        {

        }
        #endregion

        #region Dispose
        // Destroys the gizmo
        private void DestroyGizmo()
        {
            Destroy();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Destroy runs only on an explicit Dispose and not from finalization.
                DestroyGizmo();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
