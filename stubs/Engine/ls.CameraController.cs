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

        public void LookAt(Vector3 position, Vector3 target)
        {
            mPosition = position;
            mTarget = target;
        }
    }
}
