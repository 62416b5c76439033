/*
 * Lets a property grid show chosen nested objects as if their properties belonged to this view
 * model. GetProperties gathers this object's readable, browsable properties. ExplodeProperties
 * then swaps each one marked with ExplodePropertyAttribute for the properties of the object it
 * holds, and it repeats this for nested marks. Each replacement descriptor carries the nested
 * object as its component. GetPropertyOwner hands that object back, so reads and writes reach the
 * nested instance and not this view model.
 */
using EditorFramework.Reflection;
using EoCPlugin.JournalDataModel;
using Journal.JournalEditor.Attributes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace Journal.JournalEditor.MVVM.ViewModels.Journal
{
    public abstract class AbstractExplodableItemViewModel : AbstractJournalItemViewModel, ICustomTypeDescriptor
    {
        public AbstractExplodableItemViewModel(JournalAbstractJournalItem abstractModel) : base(abstractModel) { }

        /// <summary>
        /// Returns a new list in which every exploded descriptor is replaced, at its own position,
        /// by descriptors for its value's properties. Example: A, B (marked, with a type holding X
        /// and Y), C becomes A, X, Y, C. X and Y keep their own attributes but show B's display
        /// name, and they take B's order and category when B has them. The loop walks the unchanged
        /// copy in result and edits new_result, so inserting and removing never touches the
        /// sequence being enumerated.
        /// </summary>
        private static List<PropertyDescriptor> ExplodeProperties(
            object component, PropertyDescriptorCollection collection)
        {
            List<PropertyDescriptor> result = new List<PropertyDescriptor>(collection.Cast<PropertyDescriptor>());
            List<PropertyDescriptor> new_result = new List<PropertyDescriptor>(result);

            foreach (PropertyDescriptor propertyDesc in result)
            {
                if (propertyDesc.Attributes.OfType<ExplodePropertyAttribute>().FirstOrDefault() != null)
                {
                    // This instance becomes the component of every child descriptor built below.
                    // It is also the component handed to the recursive call for deeper explosions.
                    object childPropertyOwner = propertyDesc.GetValue(component);
                    // Children come from the declared property type, not the runtime type of the
                    // value. A property counts as browsable unless it has a BrowsableAttribute set
                    // to false.
                    var childProperties = propertyDesc.PropertyType
                        .GetProperties()
                        .Where(propertyInfo => propertyInfo.CanRead)
                        .Where(propertyInfo =>
                        {
                            var attrib = Attribute.GetCustomAttribute(propertyInfo, typeof(BrowsableAttribute)) 
                                as BrowsableAttribute;

                            return attrib?.Browsable ?? true;
                        });

                    var childPropertyDescriptors = new List<PropertyDescriptor>();
                    childProperties.ToList().ForEach((childPropertyInfo) =>
                    {
                        // The child's own attributes are merged with the parent's display name, so
                        // the grid labels the child with the parent's name.
                        HashSet<Attribute> attributes = new HashSet<Attribute>(
                            childPropertyInfo.GetCustomAttributes(true).Cast<Attribute>())
                        {
                            new DisplayNameAttribute(propertyDesc.DisplayName)
                        };

                        PropertyOrderAttribute orderAttrib = propertyDesc.Attributes.OfType<PropertyOrderAttribute>().FirstOrDefault();
                        if (orderAttrib != null)
                        {
                            attributes.Add(new PropertyOrderAttribute(orderAttrib.Order, orderAttrib.UsageContext));
                        }

                        CategoryAttribute categoryAttrib = propertyDesc.Attributes.OfType<CategoryAttribute>().FirstOrDefault();
                        if (categoryAttrib != null)
                        {
                            attributes.Add(new CategoryAttribute(categoryAttrib.Category));
                        }

                        childPropertyDescriptors.Add(
                            new ComponentPropertyDescriptor(childPropertyOwner, childPropertyInfo, attributes.ToArray()));
                    });

                    // The recursive call explodes any marked properties of the child before they
                    // are spliced in. The result is inserted at the parent's index before the
                    // parent is removed, so the children take its place in the order.
                    new_result.InsertRange(new_result.IndexOf(propertyDesc),
                        ExplodeProperties(childPropertyOwner, new PropertyDescriptorCollection(childPropertyDescriptors.ToArray())));
                    new_result.Remove(propertyDesc);
                }
            }

            return new_result;
        }

        /// <summary>
        /// The members down to GetEvents report no class attributes, names, default event, default
        /// property, editor or events, and they return a plain TypeConverter. Only property
        /// discovery and the property owner are customised.
        /// </summary>
        AttributeCollection ICustomTypeDescriptor.GetAttributes()
        {
            return AttributeCollection.Empty;
        }

        string ICustomTypeDescriptor.GetClassName()
        {
            return null;
        }

        string ICustomTypeDescriptor.GetComponentName()
        {
            return null;
        }

        TypeConverter ICustomTypeDescriptor.GetConverter()
        {
            return new TypeConverter();
        }

        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
        {
            return null;
        }

        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
        {
            return null;
        }

        object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
        {
            return null;
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return EventDescriptorCollection.Empty;
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
        {
            return EventDescriptorCollection.Empty;
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            // Reflects on the runtime type, so properties declared by derived view models are
            // included. Properties without a BrowsableAttribute are kept, while those marked
            // Browsable(false), such as the model and owner links, are dropped. Each descriptor is
            // bound to this instance before explosion.
            var props = this.GetType()
                .GetProperties()
                .Where(propertyInfo => propertyInfo.CanRead)
                .Where(propertyInfo =>
                {
                    var attrib = Attribute.GetCustomAttribute(propertyInfo, typeof(BrowsableAttribute)) 
                        as BrowsableAttribute;

                    return attrib?.Browsable ?? true;
                })
                .Select(propertyInfo => new ComponentPropertyDescriptor(this, propertyInfo, 
                    new HashSet<Attribute>(propertyInfo.GetCustomAttributes(true)
                        .Cast<Attribute>()
                    ).ToArray()
                ));

            return new PropertyDescriptorCollection(
                ExplodeProperties(this, new PropertyDescriptorCollection(props.ToArray())).ToArray());
        }

        /// <summary>
        /// The attribute filter is ignored, so filtered and unfiltered requests return the same
        /// set.
        /// </summary>
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
        {
            return ((ICustomTypeDescriptor)this).GetProperties();
        }

        /// <summary>
        /// Exploded descriptors name their nested object as the component. Any other descriptor
        /// falls back to this view model.
        /// </summary>
        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
        {
            return (pd as ComponentPropertyDescriptor)?.Component ?? this;
        }
    }
}
