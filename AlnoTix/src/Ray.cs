using BelraLor;

namespace AlnoTix
{
    /// <summary>
    /// Half line for picking: starts at Position, runs along Direction, and is considered up to
    /// Length units.
    /// </summary>
    public class Ray
    {
        private readonly Vector3 m_Direction;
        private readonly Vector3 m_Position;
        private readonly float m_Length;

        public Ray(Vector3 direction, Vector3 position, float length)
        {
            m_Direction = direction;
            m_Position = position;
            m_Length = length;
        }

        public Vector3 Direction
        {
            get { return m_Direction; }
        }

        public Vector3 Position
        {
            get { return m_Position; }
        }

        public float Length
        {
            get { return m_Length; }
        }
    }
}
