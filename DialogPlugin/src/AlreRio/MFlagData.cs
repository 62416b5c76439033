/*
 * Defines the flag values held in a flag collection. One is a plain flag with an id, a name and a
 * check value; the other is a subclass that also carries a parameter, shown through its category's
 * type converter. Both are serializable and cloneable, and the parameter flag copies its parameter
 * whenever the parameter is ICloneable.
 */
using System;
using System.ComponentModel;

namespace AlreRio
{
    /// <summary>
    /// A flag of a flag set: its id (unique), its display name and its check value.
    /// </summary>
    [Serializable]
    public class MFlagData : IFlag
    {
        /// <summary>
        /// The id is fixed at construction; the name and the check value can change.
        /// </summary>
        private readonly string m_Id;
        private string m_Name;
        private bool m_CheckValue;

        public MFlagData(string id, string name, bool checkValue)
        {
            m_Id = id;
            m_Name = name;
            m_CheckValue = checkValue;
        }

        public string Id
        {
            get { return m_Id; }
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public bool CheckValue
        {
            get { return m_CheckValue; }
            set { m_CheckValue = value; }
        }

        /// <summary>Plain flags carry no parameter.</summary>
        public virtual object ParamValue
        {
            get { return null; }
            // Setting is ignored, so the value stays null.
            set { }
        }

        public virtual string GetParamDisplayString(ITypeDescriptorContext context)
        {
            return "";
        }

        public virtual object Clone()
        {
            return new MFlagData(m_Id, m_Name, m_CheckValue);
        }

        public override bool Equals(object obj)
        {
            MFlagData other = obj as MFlagData;
            // Equality needs the exact same runtime type plus equal id, name, check value and
            // parameter, so a plain flag never equals a parameter flag with the same id.
            return other != null && other.GetType() == GetType() && m_Id == other.m_Id && m_Name == other.m_Name
                && m_CheckValue == other.m_CheckValue && Equals(ParamValue, other.ParamValue);
        }

        public override int GetHashCode()
        {
            // Only the id feeds the hash, with null read as "", so flags that are equal by Equals
            // also hash alike.
            return (m_Id ?? "").GetHashCode();
        }

        public override string ToString()
        {
            return m_Name;
        }
    }

    /// <summary>
    /// A flag of a category with an extra parameter (e.g. the speaker a character flag is on); the
    /// category's type converter shows the parameter.
    /// </summary>
    [Serializable]
    public class MFlagDataWithParam : MFlagData
    {
        private object m_ParamValue;
        private readonly MFlagDescription m_FlagGroup;

        public MFlagDataWithParam(string id, string name, bool checkValue, ICloneable paramVal, MFlagDescription flagGroup, ITypeDescriptorContext context)
            : base(id, name, checkValue)
        {
            // A cloneable parameter is copied, so the flag does not share it with the caller; null
            // stays null.
            m_ParamValue = paramVal != null ? paramVal.Clone() : null;
            m_FlagGroup = flagGroup;
        }

        /// <summary>The parameter; a wrapped value type is handed out unwrapped.</summary>
        public override object ParamValue
        {
            get
            {
                // Ints are stored boxed in MValueTypeWrapper<int> and returned as plain ints: set
                // 5, read 5.
                if (m_ParamValue is MValueTypeWrapper<int>)
                    return ((MValueTypeWrapper<int>)m_ParamValue).m_Val;
                return m_ParamValue;
            }
            set { m_ParamValue = value is int ? new MValueTypeWrapper<int>((int)value) : value; }
        }

        public override string GetParamDisplayString(ITypeDescriptorContext context)
        {
            if (m_ParamValue == null)
                return "";
            // The category's converter is used only if it can produce a string; otherwise
            // ToString() of the stored value is used, which may be the wrapper.
            if (m_FlagGroup != null && m_FlagGroup.TypeConverter != null && m_FlagGroup.TypeConverter.CanConvertTo(context, typeof(string)))
                return m_FlagGroup.TypeConverter.ConvertToString(context, m_ParamValue);
            return m_ParamValue.ToString();
        }

        public override object Clone()
        {
            // The constructor clones the parameter again; the category is shared, and no type
            // descriptor context is passed.
            return new MFlagDataWithParam(Id, Name, CheckValue, m_ParamValue as ICloneable, m_FlagGroup, null);
        }
    }
}
