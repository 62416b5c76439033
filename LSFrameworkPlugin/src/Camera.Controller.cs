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
        /// The ray from the camera through a client point of the level view, whose size the game
        /// keeps (Game.WindowDimension); the inverse of Project. Without a size, the ray runs to
        /// the camera's target.
        /// </summary>
        public override Ray WindowPointToRay(int x, int y)
        {
            Vector3 eye, forward, right, up;
            float tanHalfFov, aspect;
            GetView(out eye, out forward, out right, out up, out tanHalfFov, out aspect);

            System.Drawing.Point size = ToolFramework.Instance.Game != null ? ToolFramework.Instance.Game.WindowDimension : System.Drawing.Point.Empty;
            float screenX = size.X > 0 ? x * 2.0f / size.X - 1.0f : 0.0f;
            float screenY = size.Y > 0 ? 1.0f - y * 2.0f / size.Y : 0.0f;
            Vector3 direction = forward + right * (screenX * tanHalfFov * aspect) + up * (screenY * tanHalfFov);
            return new Ray(direction * (1.0f / direction.Length), eye, 10000.0f);
        }

        /// <summary>
        /// Looks at the centre from twice the radius away, keeping the direction of view.
        /// </summary>
        public override void ZoomExtents(Vector3 center, float radius)
        {
            Vector3 eye, forward, right, up;
            float tanHalfFov, aspect;
            GetView(out eye, out forward, out right, out up, out tanHalfFov, out aspect);
            ls.Vector3 target = new ls.Vector3 { x = center.X, y = center.Y, z = center.Z };
            ls.Vector3 position = new ls.Vector3
            {
                x = center.X - forward.X * radius * 2,
                y = center.Y - forward.Y * radius * 2,
                z = center.Z - forward.Z * radius * 2,
            };
            GetCameraController()->LookAt(position, target);
        }
    }
}
