/*
 * Holds a named float parameter of a material, together with its group name. Name and group are
 * fixed when the object is constructed; Enabled and Value can change.
 */
using System;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// A scalar parameter of a material resource, with its value.
    /// </summary>
    public class MaterialScalarParameter : IMaterialParameter
    {
        private readonly string m_ParameterName;
        private readonly string m_GroupName;
        /// <summary>
        /// The constructor never sets this, so a new parameter starts disabled.
        /// </summary>
        private bool m_Enabled;
        private float m_Value;

        public MaterialScalarParameter(string parameterName, string groupName, float value)
        {
            m_ParameterName = parameterName;
            m_GroupName = groupName;
            m_Value = value;
        }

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

        public float Value
        {
            get { return m_Value; }
            // Setting the value only stores it. Nothing is notified.
            set { m_Value = value; }
        }
    }
}
