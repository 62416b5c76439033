/*
 * Wraps one native lsfx.Module as a managed object holding its parent Component, a collapsed flag
 * for display and the list of its attributes. Name is read from the native module each time it is
 * requested.
 */
using System;

namespace DortaLor
{
    /// <summary>
    /// A module is a collection of attributes representing some piece of logic.
    /// </summary>
    public partial class Module
    {
        private readonly Component m_Parent;
        /// <summary>
        /// Starts null, so Name throws until this pointer is assigned.
        /// </summary>
        private unsafe lsfx.Module* m_EffectModule = null;
        private bool m_IsCollapsed = false;

        private System.Collections.Generic.List<ModuleAttribute> m_Attributes = null;

        public Component Parent
        {
            get
            {
                return m_Parent;
            }
        }

        public unsafe string Name
        {
            get
            {
                if( m_EffectModule == null )
                {
                    // The exception names this field rather than a method argument.
                    throw new ArgumentNullException("m_EffectModule");
                }

                // A new managed string is built from the native name's Data on every read; nothing
                // is cached.
                return new String( m_EffectModule->Name->Data );
            }
        }

        public bool IsCollapsed
        {
            get
            {
                return m_IsCollapsed;
            }
            set
            {
                m_IsCollapsed = value;
            }
        }

        /// The set of attibutes of this module.
        public System.Collections.Generic.List<ModuleAttribute> Attributes
        {
            get
            {
                // Returns the field itself, which starts null, not a copy.
                return m_Attributes;
            }
        }
    }
}
