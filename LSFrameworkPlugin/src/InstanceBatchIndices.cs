/*
 * Holds the integer X, Y and Z indices of a grid cell and gives them value equality, so two
 * instances with the same indices match as keys or in lookups.
 */
using BelraLor;

namespace DortaLor
{
    public class InstanceBatchIndices
    {
        private int m_X;
        private int m_Y;
        private int m_Z;

        public InstanceBatchIndices(int x, int y, int z)
        {
            m_X = x;
            m_Y = y;
            m_Z = z;
        }

        public int X
        {
            get { return m_X; }
            set { m_X = value; }
        }

        public int Y
        {
            get { return m_Y; }
            set { m_Y = value; }
        }

        public int Z
        {
            get { return m_Z; }
            set { m_Z = value; }
        }

        public Vector3 ToVec3()
        {
            return new Vector3(m_X, m_Y, m_Z);
        }

        public override int GetHashCode()
        {
            // Folds the indices in base ten, so (1, 2, 3) gives 123; (0, 1, 0) and (0, 0, 10) both
            // give 10, and Equals then tells them apart.
            return ((m_X * 10) + m_Y) * 10 + m_Z;
        }

        public override bool Equals(object other)
        {
            var otherIndices = other as InstanceBatchIndices;
            if (otherIndices != null)
            {
                return (otherIndices.m_X == m_X &&
                        otherIndices.m_Y == m_Y &&
                        otherIndices.m_Z == m_Z);
            }
            return false;
        }
    }
}
