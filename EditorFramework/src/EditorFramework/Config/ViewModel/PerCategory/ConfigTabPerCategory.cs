/*
 * A configuration tab whose property owner is the component carried by each descriptor.
 */
using System;
using System.ComponentModel;
using EditorFramework.Reflection;

namespace EditorFramework.Config.ViewModel.PerCategory
{
    public class ConfigTabPerCategory : ConfigTabBase
    {
        #region Ctor

        public ConfigTabPerCategory()
        { }

        #endregion Ctor

        #region Methods

        public override object GetPropertyOwner(PropertyDescriptor pd)
        {
            // Only ComponentPropertyDescriptor is accepted; any other descriptor, or null, throws
            // ArgumentException.
            if (!(pd is ComponentPropertyDescriptor))
            {
                throw new ArgumentException("pd");
            }

            return (pd as ComponentPropertyDescriptor)?.Component;
        }

        #endregion Methods
    }
}
