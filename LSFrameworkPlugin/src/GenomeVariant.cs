/*
 * Pairs a native gn.GenomeVariant pointer with a name and a Guid, so managed code can pass the
 * native object around together with an identity.
 */
using System;

namespace DortaLor
{
    public unsafe class GenomeVariant
    {
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        private string m_Name;

        public Guid UUID
        {
            get { return m_UUID; }
            set { m_UUID = value; }
        }
        private Guid m_UUID;

        public unsafe GenomeVariant(gn.GenomeVariant* var, string name, Guid uuid)
        {
            m_Variant = var;
            m_Name = name;
            m_UUID = uuid;
        }

        /// <summary>
        /// Nothing in this class frees the pointer, and the parameterless constructor leaves it
        /// null.
        /// </summary>
        internal unsafe gn.GenomeVariant* m_Variant;

        public unsafe GenomeVariant()
        {
            m_Variant = null;
            m_Name = null;
            m_UUID = Guid.Empty;
        }
    }
}
