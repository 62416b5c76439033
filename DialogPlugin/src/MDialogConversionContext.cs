/*
 * A type-descriptor context carries only a source dialog to whatever consumes it. Every other
 * member returns null or false or does nothing, and each is virtual so that a subclass can supply
 * a real value.
 */
using AlnoTix;

using System;







namespace AlreRio
{
    public class MDialogConversionContext : System.ComponentModel.ITypeDescriptorContext
    {
        public MDialogConversionContext(IDialog srcDialog)
        {
            m_SrcDialog = srcDialog;
        }

        /// <summary>
        /// This is set once by the constructor and exposed read-only through SrcDialog.
        /// </summary>
        protected IDialog m_SrcDialog;
        public IDialog SrcDialog { get { return m_SrcDialog; } }

        public virtual System.ComponentModel.IContainer Container
        {
            get
            {
                return null;
            }
        }
        public virtual object Instance
        {
            get
            {
                return null;
            }
        }
        public virtual System.ComponentModel.PropertyDescriptor PropertyDescriptor
        {
            get
            {
                return null;
            }
        }
        public virtual object GetService(Type serviceType)
        {
            return null;
        }
        public virtual void OnComponentChanged()
        {
        }
        /// <summary>
        /// Returning false tells the caller that the component may not be changed.
        /// </summary>
        public virtual bool OnComponentChanging()
        {
            return false;
        }
    }
}
