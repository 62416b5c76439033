/*
 * Holds a texture parameter of a material whose value is a texture resource UUID string. The name
 * and group are fixed when the object is constructed.
 */
using System;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// A texture parameter of a material resource, with its value.
    /// </summary>
    public class MaterialTexture2DParameter : IMaterialParameter
    {
        private readonly string m_ParameterName;
        private readonly string m_GroupName;
        /// <summary>
        /// Starts false because the constructor does not set it.
        /// </summary>
        private bool m_Enabled;
        /// <summary>
        /// The string is stored exactly as given. Neither the constructor nor the setter checks its
        /// format or null.
        /// </summary>
        private string m_TextureResourceUUID;

        public MaterialTexture2DParameter(string parameterName, string groupName, string value)
        {
            m_ParameterName = parameterName;
            m_GroupName = groupName;
            m_TextureResourceUUID = value;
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

        public string TextureResourceUUID
        {
            get { return m_TextureResourceUUID; }
            set { m_TextureResourceUUID = value; }
        }
    }
}
