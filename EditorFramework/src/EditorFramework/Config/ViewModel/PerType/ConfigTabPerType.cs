using System;
using System.ComponentModel;
using EditorFramework.Config.Attributes;
using EditorFramework.Reflection;

namespace EditorFramework.Config.ViewModel.PerType
{
    /// <summary>
    /// Tab holding the properties of one component, all of which share that single component as
    /// owner.
    /// </summary>
    public class ConfigTabPerType : ConfigTabBase
    {
        #region Variables

        private object m_Component;

        #endregion Variables

        #region Properties

        public object Component
        {
            get { return m_Component; }
            set
            {
                if (m_Component != value)
                {
                    m_Component = value;
                    NotifyPropertyChanged("Component");
                }
            }
        }

        #endregion Properties

        #region Ctor

        public ConfigTabPerType()
        { }

        #endregion Ctor

        #region Methods

        /// <summary>
        /// A descriptor that carries its own component is owned by it, as on a tab that several
        /// components share; any other belongs to Component.
        /// </summary>
        public override object GetPropertyOwner(PropertyDescriptor pd)
        {
            // Only descriptors of this kind are placed on per-type tabs; any other kind throws.
            if (!(pd is SimplePropertyDescriptor))
            {
                throw new ArgumentException("pd");
            }

            return (pd as ComponentPropertyDescriptor)?.Component ?? Component;
        }

        #endregion Methods
    }
}
