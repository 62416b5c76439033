using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;


namespace BelraLor.Property
{
    //represents a container of properties for Entities
    public sealed class PropertyContainer
    {
        public const string Tag = "properties";  //the XML tag

        public Entity Owner { get; }
        public List<Property> Properties { get; } = new List<Property>();
        //direct descendants of this container that are no categories
        public List<Property> DirectDescendantsWithoutCategories => Properties.Where(p => p.IsCategory == false).ToList();
        //all descendants of this container (including children's children)
        public List<Property> Descendants => Properties.SelectMany(p => p.Descendants).ToList();


        public PropertyContainer(Entity owner)
        {
            if (owner == null)
                throw new ArgumentNullException("owner");

            Owner = owner;
        }

        public void CreateCopy(PropertyContainer other)
        {
            if (other == null)
                throw new ArgumentNullException("other");

            // Clearing first means a copy replaces any existing children instead of merging with
            // them.
            Clear();

            //creates the copy, by cloning the direct descendants into this container's owner
            other.Properties.ForEach(p => p.Clone(Owner));
        }

        public void Clear()
        {
            Properties.Clear();
        }

        public PropertyContainer Load(XElement item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            // Any properties held before loading are dropped, so loading the same XML twice does
            // not duplicate children.
            Clear();

            //tries to load all child properties
            foreach (var property in item.Elements(Property.Tag).Where(e => e.Attribute(Property.FullTypeTag) != null))
            {
                //creates an instance from the full type, and tells the instance to load its data from the XML
                ((Property)Activator.CreateInstance(ResolvePropertyType(property.Attribute(Property.FullTypeTag).Value), Owner)).Load(property);
            }

            return this;
        }

        //resolves the full type name of a stored property, accepting only concrete property types
        private static Type ResolvePropertyType(string fullTypeName)
        {
            // Type.GetType returns null for a name it cannot resolve, and that case goes to the
            // same FormatException as a non-property type.
            var type = Type.GetType(fullTypeName);
            if (type == null || type.IsAbstract || !typeof(Property).IsAssignableFrom(type))
                throw new FormatException(string.Format("Type \"{0}\" is not a property type", fullTypeName));

            return type;
        }

        public XElement Save()
        {
            //if we've got any properties, we'll call their save method
            if (Properties.Count > 0)
            {
                // Each child writes its own nested properties element, so the whole tree is saved
                // from here.
                return new XElement(Tag, Properties.Select(p => p.Save()));
            }
            else
            {
                // Null is returned for an empty container; XElement ignores null content, so a
                // parent property then writes no properties element at all.
                return null;
            }
        }
    }
}
