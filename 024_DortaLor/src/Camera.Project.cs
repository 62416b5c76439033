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
            ls.CameraController* controller = GetCameraController();
            ls.Vector3 eye = *controller->GetWorldPosition();
            ls.Vector3 target = *controller->GetTarget();
            Vector3 forward = new Vector3(target.x - eye.x, target.y - eye.y, target.z - eye.z);
            forward = forward.LengthSquared > 0 ? forward * (1.0f / forward.Length) : new Vector3(0, 0, 1);
            Vector3 right = new Vector3(0, 1, 0).Cross(forward);
            right = right.LengthSquared > 0 ? right * (1.0f / right.Length) : new Vector3(1, 0, 0);
            Vector3 up = forward.Cross(right);

            Vector3 relative = new Vector3(point.X - eye.x, point.Y - eye.y, point.Z - eye.z);
            float depth = relative.Dot(forward);
            float fov = controller->mFieldOfView > 0 ? controller->mFieldOfView : 45.0f;
            float aspect = controller->mAspect > 0 ? controller->mAspect : 1.0f;
            float scale = 1.0f / (float)Math.Tan(fov * Math.PI / 360.0);
            if (depth <= 0)
                return new Vector3(0, 0, depth);
            return new Vector3(relative.Dot(right) * scale / (aspect * depth), relative.Dot(up) * scale / depth, depth);
        }
    }
}
