using System;
using System.Collections.Generic;

namespace DortaLor
{
    /// <summary>
    /// An attribute of an effect module that the effect exposes for tuning: one value, or one
    /// value per parameter (e.g. the channels of a colour). Values are read from and written to
    /// the native effect instance.
    /// </summary>
    public class ModuleAttribute
    {
        private readonly Module m_Parent;
        private unsafe lsfx.ModuleAttribute* m_Attribute;
        private readonly List<ModuleAttributeParameter> m_Parameters = new List<ModuleAttributeParameter>();

        internal unsafe ModuleAttribute(Module parent, lsfx.ModuleAttribute* attribute)
        {
            m_Parent = parent;
            m_Attribute = attribute;
            for (int i = 0; i < attribute->ParameterCount; ++i)
                m_Parameters.Add(new ModuleAttributeParameter(this, i));
        }

        public Module Parent
        {
            get { return m_Parent; }
        }

        public unsafe string Name
        {
            get { return new String(m_Attribute->Name->Data); }
        }

        public bool IsSelected { get; set; }

        public bool HasParameters
        {
            get { return m_Parameters.Count > 0; }
        }

        public List<ModuleAttributeParameter> Parameters
        {
            get { return m_Parameters; }
        }

        public unsafe float Value
        {
            get { return m_Attribute->Value; }
            set { m_Attribute->Value = value; }
        }

        /// <summary>
        /// The value the effect resource gives the attribute; its parameters share it.
        /// </summary>
        public unsafe float DefaultValue
        {
            get { return m_Attribute->DefaultValue; }
        }

        internal unsafe string GetParameterName(int index)
        {
            return new String(m_Attribute->ParameterNames[index]->Data);
        }

        internal unsafe float GetParameterValue(int index)
        {
            return m_Attribute->ParameterValues[index];
        }

        internal unsafe void SetParameterValue(int index, float value)
        {
            m_Attribute->ParameterValues[index] = value;
        }
    }
}
