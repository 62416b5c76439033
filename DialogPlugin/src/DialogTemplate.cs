using System;
using AlnoTix;
using EditorFramework;
using System.Windows.Forms;
using NodeGraph;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using ScintillaNET;

namespace AlreRio
{
    /// <summary>
    /// -------------DO NOT TOUCH ANYTHING PAST THIS POINT-------------
    /// If you do want to shoot yourself in the foot, be sure to code compatibility backwards to prevent:
    ///
    ///     System.Runtime.Serialization.SerializationException: No object is available to return. ---> 
    ///     System.Runtime.Serialization.SerializationException: End of Stream encountered before parsing was completed.
    /// </summary>

    /// <summary>
    /// Contains an individual information about a template param.
    /// </summary>
    public struct MTemplateParamInfo
    {
        public String m_FlagCategory;

        public String m_FlagName;

        public MTemplateParamInfo(String cat, String name)
        {
            m_FlagCategory = cat;
            m_FlagName = name;
        }

        /// <summary>
        /// Equal only when both name and category match; a null field in this instance throws
        /// NullReferenceException instead of returning false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj != null && this.GetType() == obj.GetType())
                return m_FlagName.Equals(((MTemplateParamInfo)obj).m_FlagName)
                    && m_FlagCategory.Equals(((MTemplateParamInfo)obj).m_FlagCategory);
            return false;
        }

        /// <summary>
        /// Declared as an ordinary static method, not an operator, so == on these structs does not
        /// call it; the parameters box the values.
        /// </summary>
        public static bool op_Equality(ValueType a, ValueType b)
        {
            if (a == null)
                return b == null;

            if (b == null)
                return false;
            
            // Casts without a type check, so passing a boxed value of another type throws
            // InvalidCastException.
            return ((MTemplateParamInfo)a).m_FlagName.Equals(((MTemplateParamInfo)b).m_FlagName)
                    && ((MTemplateParamInfo)a).m_FlagCategory.Equals(((MTemplateParamInfo)b).m_FlagCategory);
        }

        public static bool op_Inequality(ValueType a, ValueType other)
        {
            return !op_Equality(a, other);
        }


        /// <summary>
        /// Must stay consistent with Equals: both fields feed the hash, and either field being null
        /// throws here.
        /// </summary>
        public override int GetHashCode()
        {
            int hName = m_FlagName.GetHashCode();
            return m_FlagCategory.GetHashCode() ^ hName;
        }

        public override string ToString()
        {
            return m_FlagName;
        }
    }

    /// <summary>
    /// Contains an information about a speaker object that can be linked to a character.
    /// </summary>
    [Serializable]
    public struct MSpeaker
    {
        public String m_ID;

        public String m_DisplayName;

        /// <summary>
        /// Compares by m_ID only, so speakers with the same id but different display names count as
        /// equal.
        /// </summary>
        public static bool op_Equality(ValueType a , ValueType other)
        {
            if (a == null)
                return other == null;

            if (other == null)
                return false;
            
            return ((MSpeaker)a).m_ID.Equals(((MSpeaker)other).m_ID);
        }

        public static bool op_Inequality(ValueType a, ValueType other)
        {
            return (!op_Equality(a, other));
        }

        /// <summary>
        /// Hashes m_ID alone, matching op_Equality; a null m_ID throws.
        /// </summary>
        public override int GetHashCode()
        {
            return m_ID.GetHashCode();
        }

        /// <summary>
        /// Returns m_DisplayName for display, so it may be null even when m_ID is set.
        /// </summary>
        public override string ToString()
        {
            return m_DisplayName;
        }

    }
}
