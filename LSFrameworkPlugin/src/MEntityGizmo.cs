using System;
using AlnoTix;

namespace DortaLor
{
    /// <summary>
    /// A gizmo drawn at an entity: the engine visual named by VisualID follows the entity, and the
    /// gizmo manager shows, hides and box-picks it by kind.
    /// </summary>
    public class MEntityGizmo : IDisposable
    {
        protected readonly Entity m_Entity;
        private readonly string m_VisualID;
        private readonly string m_Name;
        private unsafe ls.Visual* m_Visual;
        private bool m_Hidden = true;
        private BelraLor.Vector3 m_Position = BelraLor.Vector3.Zero;
        private Matrix3 m_Rotation = Matrix3.Identity;

        public MEntityGizmo(Entity entity)
        {
            m_Entity = entity;
        }

        public MEntityGizmo(Entity entity, string visualID, string name)
        {
            m_Entity = entity;
            m_VisualID = visualID;
            m_Name = name;
        }

        public Entity Entity
        {
            get { return m_Entity; }
        }

        public virtual EGizmoType GizmoType
        {
            get { return EGizmoType.VisualVFXGizmo; }
        }

        public virtual string VisualID
        {
            get { return m_VisualID; }
        }

        public virtual string Name
        {
            get { return m_Name; }
        }

        public bool Hidden
        {
            get { return m_Hidden; }
        }

        /// <summary>
        /// Where the gizmo is drawn; the entity sets it when it moves.
        /// </summary>
        public virtual BelraLor.Vector3 Position
        {
            get { return m_Position; }
            set { m_Position = value; }
        }

        public virtual Matrix3 Rotation
        {
            get { return m_Rotation; }
            set { m_Rotation = value; }
        }

        /// <summary>
        /// Releases the gizmo's visual; the gizmo can be shown again afterwards, which loads it anew.
        /// </summary>
        public virtual void Destroy()
        {
            Dispose(true);
            m_Hidden = true;
        }

        /// <summary>
        /// Loads the gizmo's visual on first show and puts it in the scene.
        /// </summary>
        public virtual unsafe void Show()
        {
            if (m_Visual == null)
                m_Visual = ls.Globals.Visual_Create(VisualID);
            ls.Globals.Visual_SetVisible(m_Visual, true);
            m_Hidden = false;
        }

        public virtual unsafe void Hide()
        {
            if (m_Visual != null)
                ls.Globals.Visual_SetVisible(m_Visual, false);
            m_Hidden = true;
        }

        /// <summary>
        /// Whether the shown visual lies in the screen rectangle, seen from the camera.
        /// </summary>
        public virtual unsafe PickResult BoxPick(float x, float y, float width, float height, AlnoTix.Camera camera)
        {
            PickResult result = new PickResult();
            if (!m_Hidden && m_Visual != null && m_Entity != null)
            {
                result.m_Hit = ls.Globals.Visual_BoxPick(m_Visual, x, y, width, height);
                if (result.m_Hit)
                    result = new PickResult(m_Entity.GUID, m_Entity.Position, new BelraLor.Vector3(0, 0, 1), 0.0f);
            }
            return result;
        }

        /// <summary>
        /// Whether the ray meets the shown visual; the hit lies where it meets it.
        /// </summary>
        public virtual unsafe PickResult Pick(Ray ray)
        {
            PickResult result = new PickResult();
            float distance;
            if (!m_Hidden && m_Visual != null && m_Entity != null
                && ls.Globals.Visual_RayPick(m_Visual, ray.Position.X, ray.Position.Y, ray.Position.Z, ray.Direction.X, ray.Direction.Y, ray.Direction.Z, ray.Length, out distance))
                result = new PickResult(m_Entity.GUID, ray.Position + ray.Direction * distance, new BelraLor.Vector3(0, 0, 1), distance);
            return result;
        }

        protected virtual unsafe void Dispose(bool disposing)
        {
            if (m_Visual != null)
            {
                ls.Globals.Visual_Destroy(m_Visual);
                m_Visual = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
