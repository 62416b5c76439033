/*
 * Gives type converters or editors a minimal ITypeDescriptorContext that exposes one
 * node-properties object and one property descriptor, with no container or services behind them.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace AlreRio
{
    public class MNodePropertiesContext : ITypeDescriptorContext
    {
        public MNodePropertiesContext(INodeProperties srcProps, PropertyDescriptor property)
        {
            m_SrcProps = srcProps;
            m_Property = property;
        }
 
        public INodeProperties SrcProps
        {
            get { return m_SrcProps; }
        }

        public virtual IContainer Container
        {
            get { return null; }
        }
 
        public virtual Object Instance
        {
            get { return m_SrcProps; }
        }
 
        public virtual PropertyDescriptor PropertyDescriptor
        {
            get { return m_Property; }
        }
 
        /// <summary>
        /// Returns null for every service type, so editors that ask for a service get none.
        /// </summary>
        public virtual object GetService(Type serviceType)
        {
            return null;
        }
 
        public virtual void OnComponentChanged()
        {
        }
 
        /// <summary>
        /// Returns false, which under the ITypeDescriptorContext contract tells callers that the
        /// component cannot be changed.
        /// </summary>
        public virtual bool OnComponentChanging()
        {
            return false;
        }

        protected INodeProperties m_SrcProps;
        protected PropertyDescriptor m_Property;
    }
}
