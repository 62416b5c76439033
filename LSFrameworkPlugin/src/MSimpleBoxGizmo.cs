/*
 * Stores a box gizmo's transform and extents, together with native pointers to a render view, a
 * game object and a box shape. Position, Rotation, Scale and Extents are plain storage.
 * IsInteractive calls UpdateMaterialColor only when its value actually changes. Disposing with
 * disposing true calls Destroy.
 */
using System;

using AlnoTix;
using BelraLor;

namespace DortaLor
{
    public partial class MSimpleBoxGizmo : AlnoTix.IGizmo, IDisposable
    {
        /// <summary>
        /// Only the render view is taken from the caller. The gizmo starts with no game object and
        /// no generated box, scale 1, identity rotation, and zero position and extents, so the box
        /// has no size until Extents is set.
        /// </summary>
        public unsafe MSimpleBoxGizmo(ls.GameRenderView* renderView)
        {
            m_GameObject = null;
            m_GameRenderView = renderView;
            m_Scale = 1.0f;
            m_BoxGenerated = false;
            m_IsInteractive = false;
            m_IsHovered = false;
            m_Rotation = Matrix3.Identity;
            m_Position = Vector3.Zero;
            m_Extents = Vector3.Zero;
        }
        virtual public Vector3 Position { get { return m_Position; } set { m_Position = value; } }
        virtual public Matrix3 Rotation { get { return m_Rotation; } set { m_Rotation = value; } }
        virtual public float Scale { get { return m_Scale; } set { m_Scale = value; } }
        /// <summary>
        /// Assigning the current value again does nothing, so the material colour is recomputed
        /// only on a real change.
        /// </summary>
        public unsafe bool IsInteractive
        { 
            [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
            get { return m_IsInteractive; }
            [param: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
            set { 
                if (m_IsInteractive != value)
                {
                    m_IsInteractive = value;
                    UpdateMaterialColor();
                }
            }
        }
        virtual public Vector3 Extents { get { return m_Extents; } set { m_Extents = value; } }

        /// <summary>
        /// Has no effect for a box; the axis argument is ignored.
        /// </summary>
        virtual public void ShowAxis(EGizmoAxis axis) { }
        /// <summary>
        /// The new rotation is the current Rotation times rot, in that order. Matrix products do
        /// not commute, so swapping the operands gives a different orientation. The getter is
        /// virtual, while the result is written straight to the field.
        /// </summary>
        virtual public void Rotate(Matrix3 rot) { m_Rotation = Rotation * rot; }

        private unsafe ls.StandardGameObject* m_GameObject;
        private unsafe ls.GameRenderView* m_GameRenderView;
        private float m_Scale;
        private Matrix3 m_Rotation;
        private Vector3 m_Position;
        private Vector3 m_Extents;
        private unsafe ls.Shape* m_BoxShape;
        private bool m_BoxGenerated;
        private bool m_IsInteractive;
        private bool m_IsHovered;

        #region IDisposable 멤버

        /// <summary>
        /// Destroy runs only on the disposing path; a call with false does nothing.
        /// </summary>
        protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) {
            if (disposing) {
                Destroy();
            }
        }
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }        
        #endregion
    }
}
