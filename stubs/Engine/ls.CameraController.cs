// Stand-in for the engine's camera controller (ls::CameraController): keeps the camera's position,
// target, speed and aspect ratio; it renders nothing.
namespace ls
{
    public unsafe struct CameraController
    {
        public Vector3 mPosition;
        public Vector3 mTarget;
        public float mSpeed;
        public float mAspect;
        public bool mOrthographic;
        public float mOrthographicSize;
        public float mFieldOfView;
        public float mFarPlane;

        public Vector3* GetWorldPosition()
        {
            fixed (Vector3* position = &mPosition)
            {
                return position;
            }
        }

        public Vector3* GetTarget()
        {
            fixed (Vector3* target = &mTarget)
            {
                return target;
            }
        }

        public float GetSpeed()
        {
            return mSpeed;
        }

        public void SetSpeed(float speed)
        {
            mSpeed = speed;
        }

        public void SetAspect(float aspect)
        {
            mAspect = aspect;
        }

        /// <summary>
        /// A perspective projection with the vertical field of view in degrees.
        /// </summary>
        public void SetPerspective(float fieldOfView, float farPlane)
        {
            mOrthographic = false;
            mFieldOfView = fieldOfView;
            mFarPlane = farPlane;
        }

        /// <summary>
        /// An orthographic projection showing size units vertically.
        /// </summary>
        public void SetOrthographic(float size, float farPlane)
        {
            mOrthographic = true;
            mOrthographicSize = size;
            mFarPlane = farPlane;
        }

        public void LookAt(Vector3 position, Vector3 target)
        {
            mPosition = position;
            mTarget = target;
        }
    }
}
