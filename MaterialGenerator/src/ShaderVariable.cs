/*
 * Data-contract record of a shader variable's type, name, optional code, semantic and array
 * length. Equality and hashing both come from the text of the type name, the variable name and the
 * semantic joined together, which is why HashSet<ShaderVariable> in SRT and ShaderStruct treats
 * such repeats as one entry.
 */
using System;
using System.Runtime.Serialization;

namespace MaterialGenerator
{
    [DataContract]
    public class ShaderVariable
    {
        #region field_members
        /// <summary>
        /// The Type property has no DataMember, so the type is serialized only through this private
        /// field.
        /// </summary>
        [DataMember]
        Types m_EnumMember;
        #endregion
        #region properties
        public Types Type { get { return m_EnumMember; } set { m_EnumMember = value; } }

        [DataMember]
        public string VariableName { get; set; }

        [DataMember]
        public string Code { get; set; }

        [DataMember]
        public string Semantic { get; set; }

        [DataMember]
        public int ArrayLength { get; set; }

        #endregion

        public ShaderVariable(Types type, string variableName)
            : this(type, variableName, null)
        {
        }

        public ShaderVariable(Types type, string variableName, string code)
        {
            Type = type;
            VariableName = variableName;
            Code = code;
            Semantic = null;
            ArrayLength = 1;
        }

        /// <summary>
        /// A call with only a type and name binds to the two-argument constructor, and one that
        /// adds code binds to the three-argument one, so this overload is chosen only when a
        /// semantic is passed.
        /// </summary>
        public ShaderVariable(Types type, string name, string code = null, string semantic = null)
        {
            Type = type;
            VariableName = name;
            Code = code;
            Semantic = semantic;
            ArrayLength = 1;
        }

        public ShaderVariable(Types type, string name, string code, string semantic, int arrLength)
        {
            Type = type;
            VariableName = name;
            Code = code;
            Semantic = semantic;
            ArrayLength = arrLength;
        }

        public override int GetHashCode()
        {
            // A null semantic joins as an empty string, so Float4, pos and no semantic hash the
            // text Float4pos.
            return (Type.ToString() + VariableName + Semantic).GetHashCode();
        }

        public override bool Equals(object obj)
        {
            ShaderVariable s = obj as ShaderVariable;
            if (s == null)
            {
                return false;
            }

            // Two variables are equal when these hashes match, so code and ArrayLength play no
            // part in equality.
            return (GetHashCode() == s.GetHashCode());
        }
    }
}
