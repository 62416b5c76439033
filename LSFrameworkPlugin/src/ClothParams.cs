/*
 * Holds cloth simulation settings for one mesh. The fields are public so code can fill them
 * directly, and read-only properties expose the same values under matching names.
 */
namespace DortaLor
{
    public class ClothParams
    {
        /// <summary>
        /// The fields are writable while each property has only a getter, so values can change
        /// through the fields alone.
        /// </summary>
        public string m_MeshName;
        public float m_LinearStiffness;
        public float m_BendingStiffness;
        /// <summary>
        /// Iterations is the only integer setting; apart from the mesh name and the wind flag,
        /// every other value is a float.
        /// </summary>
        public int m_Iterations;
        public float m_PoseMatching;
        public float m_Margin;
        public float m_MassPerMeterSqr;
        public bool m_AtmosphericWindEnabled;
        public float m_Lift;
        public float m_Drag;
        public float m_FrontalWindSpeed;
        public float m_FrontalWindVariance;
        public float m_FrontalWindFrequency;

        public string MeshName
        {
            get { return m_MeshName; }
        }

        public float LinearStiffness
        {
            get { return m_LinearStiffness; }
        }

        public float BendingStiffness
        {
            get { return m_BendingStiffness; }
        }

        public int Iterations
        {
            get { return m_Iterations; }
        }

        public float PoseMatching
        {
            get { return m_PoseMatching; }
        }

        public float Margin
        {
            get { return m_Margin; }
        }

        public float MassPerMeterSqr
        {
            get { return m_MassPerMeterSqr; }
        }

        public bool AtmosphericWindEnabled
        {
            get { return m_AtmosphericWindEnabled; }
        }

        public float Lift
        {
            get { return m_Lift; }
        }

        public float Drag
        {
            get { return m_Drag; }
        }

        public float FrontalWindSpeed
        {
            get { return m_FrontalWindSpeed; }
        }

        public float FrontalWindVariance
        {
            get { return m_FrontalWindVariance; }
        }

        public float FrontalWindFrequency
        {
            get { return m_FrontalWindFrequency; }
        }
    }
}
