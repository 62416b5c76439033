using System;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// A vector parameter (four components) of a material resource, with its value.
    /// </summary>
    public class MaterialVectorParameter : IMaterialParameter
    {
        private readonly string m_ParameterName;
        private readonly string m_GroupName;
        private bool m_Enabled;
        private Vector4 m_Value;

        public MaterialVectorParameter(string parameterName, string groupName, Vector4 value)
        {
            m_ParameterName = parameterName;
            m_GroupName = groupName;
            m_Value = value;
        }

        /// <summary>
        /// Whether the value is a colour, edited with a colour picker.
        /// </summary>
        public bool IsColor { get; set; }

        public override bool Enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public override string ParameterName
        {
            get { return m_ParameterName; }
        }

        public override string GroupName
        {
            get { return m_GroupName; }
        }

        public Vector4 Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }
    }
}
