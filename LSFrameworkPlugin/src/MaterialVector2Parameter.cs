/*
 * Holds a two-component material parameter with its group name. The name and group are fixed when
 * the object is constructed; Enabled and Value can change.
 */
using System;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// A two-component parameter of a material resource, with its value.
    /// </summary>
    public class MaterialVector2Parameter : IMaterialParameter
    {
        private readonly string m_ParameterName;
        private readonly string m_GroupName;
        /// <summary>
        /// Never set by the constructor, so it starts false.
        /// </summary>
        private bool m_Enabled;
        private Vector2 m_Value;

        public MaterialVector2Parameter(string parameterName, string groupName, Vector2 value)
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

        public Vector2 Value
        {
            get { return m_Value; }
            // The setter only stores the value. It does not notify anything and does not check it.
            set { m_Value = value; }
        }
    }
}
