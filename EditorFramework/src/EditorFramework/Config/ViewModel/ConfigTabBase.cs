/*
 * Exposes one tab of settings to a property grid as a virtual object. The grid calls
 * GetProperties, which copies the observable Items list of descriptors into a
 * PropertyDescriptorCollection, so the grid shows the descriptors present at that moment. The
 * attribute, event, editor and default queries return empty or null answers, and GetComponentName
 * and ToString both return TabName. TabName and IsMultiCategory raise PropertyChanged only when
 * the value actually changes. Subclasses supply GetPropertyOwner, the ICustomTypeDescriptor hook
 * that tells the grid which object holds a given descriptor's value.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using EditorFramework.Common;

namespace EditorFramework.Config.ViewModel
{
    /// <summary>
    /// One tab of the config control: a named set of property descriptors that a property grid
    /// shows through ICustomTypeDescriptor; each subclass tells the owner of a descriptor.
    /// </summary>
    public abstract class ConfigTabBase : INotifier, ICustomTypeDescriptor
    {
        private string m_TabName;
        private bool m_IsMultiCategory;

        public string TabName
        {
            get { return m_TabName; }
            set
            {
                if (m_TabName != value)
                {
                    m_TabName = value;
                    NotifyPropertyChanged("TabName");
                }
            }
        }

        public bool IsMultiCategory
        {
            get { return m_IsMultiCategory; }
            set
            {
                if (m_IsMultiCategory != value)
                {
                    m_IsMultiCategory = value;
                    NotifyPropertyChanged("IsMultiCategory");
                }
            }
        }

        /// <summary>
        /// GetProperties copies this list on each call, so items added or removed later appear only
        /// when the grid asks again.
        /// </summary>
        public ObservableCollection<PropertyDescriptor> Items { get; } = new ObservableCollection<PropertyDescriptor>();

        public abstract object GetPropertyOwner(PropertyDescriptor pd);

        public PropertyDescriptorCollection GetProperties()
        {
            // Copying into an array gives the grid its own snapshot; with no items the grid gets
            // an empty collection.
            PropertyDescriptor[] items = new PropertyDescriptor[Items.Count];
            Items.CopyTo(items, 0);
            return new PropertyDescriptorCollection(items);
        }

        /// <summary>
        /// Attribute filters are ignored, so every descriptor in Items is returned whatever the
        /// grid asks for.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes) => GetProperties();

        public AttributeCollection GetAttributes() => AttributeCollection.Empty;

        public string GetClassName() => null;

        public string GetComponentName() => TabName;

        /// <summary>
        /// A plain TypeConverter, so the tab object itself offers no custom conversion.
        /// </summary>
        public TypeConverter GetConverter() => new TypeConverter();

        public EventDescriptor GetDefaultEvent() => null;

        public PropertyDescriptor GetDefaultProperty() => null;

        public object GetEditor(Type editorBaseType) => null;

        public EventDescriptorCollection GetEvents() => EventDescriptorCollection.Empty;

        public EventDescriptorCollection GetEvents(Attribute[] attributes) => EventDescriptorCollection.Empty;

        public override string ToString() => TabName;
    }
}
