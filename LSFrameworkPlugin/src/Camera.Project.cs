using System;
using BelraLor;

namespace DortaLor
{
    unsafe public partial class Camera
    {
        /// <summary>
        /// Where a world point appears on the screen: X and Y from -1 to 1 (left to right, bottom
        /// to top), Z the distance in front of the camera. The camera looks from its position at
        /// its target with Y up, through its field of view (degrees, vertical) and aspect.
        /// </summary>
        public override Vector3 Project(Vector3 point)
        {
            Vector3 eye, forward, right, up;
            float tanHalfFov, aspect;
            GetView(out eye, out forward, out right, out up, out tanHalfFov, out aspect);

            Vector3 relative = point - eye;
            float depth = relative.Dot(forward);
            if (depth <= 0)
                return new Vector3(0, 0, depth);
            return new Vector3(relative.Dot(right) / (tanHalfFov * aspect * depth), relative.Dot(up) / (tanHalfFov * depth), depth);
        }

        /// <summary>
        /// The camera's eye, its unit view axes and the tangent of half its vertical field of view
        /// (45 degrees while none is set) with its aspect (1 while none is set).
        /// </summary>
        private void GetView(out Vector3 eye, out Vector3 forward, out Vector3 right, out Vector3 up, out float tanHalfFov, out float aspect)
        {
            ls.CameraController* controller = GetCameraController();
            ls.Vector3 position = *controller->GetWorldPosition();
            ls.Vector3 target = *controller->GetTarget();
            eye = new Vector3(position.x, position.y, position.z);
            forward = new Vector3(target.x - position.x, target.y - position.y, target.z - position.z);
            forward = forward.LengthSquared > 0 ? forward * (1.0f / forward.Length) : new Vector3(0, 0, 1);
            right = new Vector3(0, 1, 0).Cross(forward);
            right = right.LengthSquared > 0 ? right * (1.0f / right.Length) : new Vector3(1, 0, 0);
            up = forward.Cross(right);

            float fov = controller->mFieldOfView > 0 ? controller->mFieldOfView : 45.0f;
            tanHalfFov = (float)Math.Tan(fov * Math.PI / 360.0);
            aspect = controller->mAspect > 0 ? controller->mAspect : 1.0f;
        }
    }
}
