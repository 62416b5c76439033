using System;
using BelraLor;
using AlnoTix;

namespace DortaLor
{
    unsafe public partial class Camera
    {
        public ls.CameraController* GetCameraController()
        {
            return m_CameraController;
        }

        /// <summary>
        /// The ray from the camera towards its target; the window point only matters to the
        /// engine's renderer, which draws the picture.
        /// </summary>
        public override Ray WindowPointToRay(int x, int y)
        {
            ls.Vector3* position = GetCameraController()->GetWorldPosition();
            ls.Vector3* target = GetCameraController()->GetTarget();
            Vector3 direction = new Vector3(target->x - position->x, target->y - position->y, target->z - position->z);
            float length = (float)Math.Sqrt(direction.X * direction.X + direction.Y * direction.Y + direction.Z * direction.Z);
            if (length > 0)
                direction = new Vector3(direction.X / length, direction.Y / length, direction.Z / length);
            return new Ray(direction, new Vector3(position->x, position->y, position->z), 10000.0f);
        }

        /// <summary>
        /// Looks at the centre from twice the radius away, keeping the direction of view.
        /// </summary>
        public override void ZoomExtents(Vector3 center, float radius)
        {
            Ray view = WindowPointToRay(0, 0);
            ls.Vector3 target = new ls.Vector3 { x = center.X, y = center.Y, z = center.Z };
            ls.Vector3 position = new ls.Vector3
            {
                x = center.X - view.Direction.X * radius * 2,
                y = center.Y - view.Direction.Y * radius * 2,
                z = center.Z - view.Direction.Z * radius * 2,
            };
            GetCameraController()->LookAt(position, target);
        }
    }
}
