/*
 * Wraps one native lsfx.Component as a managed object holding its parent Effect, a collapsed flag
 * for display and the list of its modules. Name is read from the native component each time it is
 * requested.
 */
using System;

namespace DortaLor
{
    /// <summary>
    /// A component is a group of modules.
    /// </summary>
    public partial class Component
    {
        private readonly Effect m_Parent;
        /// <summary>
        /// Starts null, so Name throws until this pointer is assigned.
        /// </summary>
        private unsafe lsfx.Component* m_EffectComponent = null;
        private bool m_IsCollapsed = false;

        private System.Collections.Generic.List<Module> m_Modules = null;

        public Effect Parent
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
                // The exception names this field rather than a method argument.
                if( m_EffectComponent == null )
                {
                    throw new ArgumentNullException("m_EffectComponent");
                }

                // A new managed string is built from the native name's Data on every read; nothing
                // is cached.
                return new String( m_EffectComponent->Name->Data );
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

        /// The list of modules in this component.
        public System.Collections.Generic.List<Module> Modules
        {
            get
            {
                // Returns the field itself, which starts null, not a copy.
                return m_Modules;
            }
        }
    }
}
