/*
 * Holds the position, rotation and scale of a rotate gizmo behind virtual properties that store
 * values without side effects. The constructor starts it at identity rotation, zero position,
 * scale 1 and a null native game object pointer. Disposing releases Rotation and Position when
 * their runtime types are disposable.
 */
using BelraLor;
using System;
using AlnoTix;

namespace DortaLor
{
    public partial class MRotateGizmo : IGizmo, IDisposable
    {
        unsafe public MRotateGizmo()
        {
            m_GameObject = null;
            m_Scale = 1.0F;
            m_Rotation = Matrix3.Identity;
            m_Position = Vector3.Zero;
        }

        protected virtual void Dispose(bool b)
        {
            if (b)
            {
                // The as casts yield null for values that are not disposable, so only disposable
                // Rotation or Position objects are disposed; with b false nothing is released.
                IDisposable rotation = Rotation as IDisposable;
                if (rotation != null)
                {
                    rotation.Dispose();
                }
                IDisposable position = Position as IDisposable;
                if (position != null)
                {
                    position.Dispose();
                }
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public virtual Vector3 Position
        {
            get { return m_Position; }
            set { m_Position = value; }
        }

        public virtual Matrix3 Rotation
        {
            get { return  m_Rotation; }
            set { m_Rotation = value; }
        }

        public virtual float Scale
        {
            get { return m_Scale; }
            set { m_Scale = value; }
        }

        Matrix3 m_Rotation;
        Vector3 m_Position;
        float m_Scale;
        unsafe private ls.IGameObject* m_GameObject;
    }
}
