using System;
using System.ComponentModel;

namespace EoCUI.FixPlugin
{
    /// <summary>
    /// The context a type editor gets when it is run from code rather than from a property grid:
    /// it names the object being edited and offers no services.
    /// </summary>
    public class DummyTypeDescriptorContext : ITypeDescriptorContext
    {
        public DummyTypeDescriptorContext(object instance)
        {
            Instance = instance;
        }

        public object Instance { get; private set; }
        public IContainer Container { get { return null; } }
        public PropertyDescriptor PropertyDescriptor { get { return null; } }
        public void OnComponentChanged() { }
        public bool OnComponentChanging() { return true; }
        public object GetService(Type serviceType) { return null; }
    }
}
