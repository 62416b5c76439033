/*
 * Describes a kind of flag: its name, whether it takes an extra parameter, that parameter's Type
 * and TypeConverter, whether values are limited to defaults, a display color and whether creation
 * is allowed. Identity rests on the name alone, because Equals and GetHashCode use only m_Name.
 * Under serialization only the name and the class's type are kept, since every other field and the
 * event's handlers are marked NonSerialized. Listeners attach to OnDialogPropertyChanged, and
 * RaiseDialogPropertyChanged hands the sender and arguments on to them.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using AlnoTix;
using DortaLor;

namespace AlreRio
{
    [Serializable()]
    public class MFlagDescription : IFlagInfo
    {
        public MFlagDescription(String name, Boolean hasExtraParam, Type paramType, TypeConverter converter, Boolean restrictVals)
        {
            m_Name = name;
            m_HasExtraParam = hasExtraParam;
            m_RestictedValues = restrictVals;
            m_TypeConverter = converter;
            m_ParamType = paramType;
            m_CreationAllowed = true;
        }

        public MFlagDescription(String name, Boolean hasExtraParam, Type paramType, TypeConverter converter)
        {
            m_Name = name;
            m_HasExtraParam = hasExtraParam;
            m_RestictedValues = false;
            m_TypeConverter = converter;
            m_ParamType = paramType;
            m_CreationAllowed = true;
        }

        /// <summary>
        /// This constructor leaves the parameter type null and the color empty, yet still allows
        /// creation.
        /// </summary>
        public MFlagDescription(String name)
        {
            m_Name = name;
            m_HasExtraParam = false;
            m_RestictedValues = false;
            m_TypeConverter = null;
            m_CreationAllowed = true;
        }
        public virtual Color Color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
        public virtual Boolean HasExtraParam
        { 
            get { return m_HasExtraParam; }
        }
        public virtual String Name
        {
            get { return m_Name; }
        }
        public virtual TypeConverter TypeConverter
        {
            get { return m_TypeConverter; }
        }
        public virtual Boolean RestrictValuesToDefault
        {
            get { return m_RestictedValues; }
        }
        public virtual Boolean CreationAllowed
        {
            get { return m_CreationAllowed; }
            set { m_CreationAllowed = value; }
        }
        public override int GetHashCode()
        {
            // Every instance needs a non-null name; otherwise hashing, for example as a dictionary
            // key, throws.
            return m_Name.GetHashCode();
        }
        public override bool Equals(Object obj)
        {
            // Comparing exact runtime types means a subclass instance never equals a base instance
            // of the same name, which keeps Equals symmetric.
            if (obj != null && GetType() == obj.GetType())
            {
                return (((MFlagDescription)obj).m_Name.Equals(m_Name));
            }
            else
            {
                return false;
            }
        }
        [field: NonSerialized()]
        public event DialogPropertyChangedFlagHandler OnDialogPropertyChanged;
        public void RaiseDialogPropertyChanged(Object sender, DialogPropertyChangedFlagArgs e)
        {
            // Skips the call when no handler is attached, which is also the case right after
            // deserialization.
            if (OnDialogPropertyChanged != null)
            {
                OnDialogPropertyChanged(sender, e);
            }
        }
        protected String m_Name;
        [NonSerialized()]
        protected Boolean m_HasExtraParam;
        [NonSerialized()]
        protected Boolean m_RestictedValues;
        [NonSerialized()]
        protected TypeConverter m_TypeConverter;
        [NonSerialized()]
        protected Type m_ParamType;
        [NonSerialized()]
        protected Color m_Color;
        /// <summary>
        /// Deserialization runs no constructor, so this reads false afterwards rather than the true
        /// the constructors set.
        /// </summary>
        [NonSerialized()]
        protected Boolean m_CreationAllowed;
    }
}
