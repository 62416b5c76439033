using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;



namespace BelraLor.Property
{
    //this class represents a property. Properties are the thing you work wtih in the editor, edit in the property grid and make actions on as a designer
    public abstract class Property : Entity
    {
        protected string name;

        public const string Tag = "property";  //xml tag for this property
        public const string FullTypeTag = "full_type";  //tag for the full name of the type of this instance. used for when creating new instance from heterogenous properties
        public const string ValueTag = "value";  //the tag in which the value is written

        private const string idTag = "id";
        private const string nameTag = "name";
        private const string categoryTag = "category";
        private const string collapsedTag = "collapsed";
        private const string selectedTag = "selected";
        private const string extendableTag = "extendable";


        //returns the value of this property as a string. used to show the value in the editor's property grid
        public abstract string ValueAsString { get; }


        //initializes a new property with the given name and adds it to the given owner entity
        protected Property(Entity owner, string name)
        {
            if (owner == null)
                throw new ArgumentNullException("owner");

            // The name is stored as given, and null is allowed here.
            Name = name;

            Owner = owner;
            // This adds the property to the container of the owner's referenced entity when the
            // owner has one, not to the owner's own container.
            Owner.PropertyContainer.Properties.Add(this);
        }

        //copy constructor of this property
        protected Property(Entity owner, Property other)
        {
            if (owner == null)
                throw new ArgumentNullException("owner");

            if (other == null)
                throw new ArgumentNullException("other");

            Owner = owner;
            // The copy is registered with its owner before its own children are copied, so it
            // already sits in the tree when its children are cloned into it.
            Owner.PropertyContainer.Properties.Add(this);

            //copies all values
            this.Name = other.Name;
            IsCategory = other.IsCategory;
            IsCollapsed = other.IsCollapsed;
            IsSelected = other.IsSelected;
            IsExtendable = other.IsExtendable;

            //copies the child properties
            this.PropertyContainer.CreateCopy(other.PropertyContainer);
        }

        //creates a copy of this property and adds it to the given owner entity
        public abstract Property Clone(Entity owner);

        public string Name
        {
            get
            {
                // Subclasses can work out the name each time it is read, so a name written to the
                // field may be replaced by the getter.
                UpdateName();
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        //represents the entity this property is member of
        public Entity Owner { get; }

        //if we are a category
        public bool IsCategory { get; set; }

        //if this category is collapsed (IFF we are a category)
        public bool IsCollapsed
        {
            get;
            set;
        }

        //if this property is selected (IFF we are no category)
        public bool IsSelected
        {
            get;
            set;
        }

        //if this property is extendable
        public bool IsExtendable
        {
            get;
            set;
        }
        public bool IsAnywaySelected
        {
            get
            {
                // Selection is inherited: a property counts as selected if it or any property
                // above it is selected. The walk stops at the first owner that is not a Property.
                if (IsSelected || !(Owner is Property))
                {
                    return IsSelected;
                }
                else
                {
                    return ((Property)Owner).IsAnywaySelected;
                }
            }
        }

        //the level of this property, 0 for root nodes
        public int Level
        {
            get
            {
                if (Owner is Property)
                {
                    // Level counts the Property owners above this one; for example, a child of a
                    // root property has level 1.
                    return ((Property)Owner).Level + 1;
                }
                else
                {
                    return 0;
                }
            }
        }
        
        //all descendants (including this property itself)
        public List<Property> Descendants
        {
            get
            {
                // The container returns a new list on each call, so inserting this property at the
                // front does not change any stored collection.
                var result = this.PropertyContainer.Descendants;
                result.Insert(0, this);

                return result;
            }
        }


        //clears all values to default
        public virtual void Clear()
        {
            // Id becomes Guid.Empty, so a Save run after Clear without a Load writes the empty
            // guid.
            Id = Guid.Empty;  //NOTE: no new id generation
            
            this.PropertyContainer.Clear();

            IsCategory = false;
            IsCollapsed = false;
            IsSelected = false;
            IsExtendable = false;
        }

        public virtual Property Load(XElement item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            // Load resets every flag first, so flags missing from the XML come back false instead
            // of keeping their old values.
            Clear();

            //tries to get the values of id, name and is category
            Id = new Guid(item.Attribute(idTag).Value);

            var nameAttribute = item.Attribute(nameTag);
            if (nameAttribute != null)
                Name = nameAttribute.Value;

            var isCategoryAttribute = item.Attribute(categoryTag);
            if (isCategoryAttribute != null)
                IsCategory = Boolean.Parse(isCategoryAttribute.Value);

            var isCollapsedAttribute = item.Attribute(collapsedTag);
            if (isCollapsedAttribute != null)
                IsCollapsed = Boolean.Parse(isCollapsedAttribute.Value);

            var isSelectedAttribute = item.Attribute(selectedTag);
            if (isSelectedAttribute != null)
                IsSelected = Boolean.Parse(isSelectedAttribute.Value);

            var isExtendableAttribute = item.Attribute(extendableTag);
            if (isExtendableAttribute != null)
                IsExtendable = Boolean.Parse(isExtendableAttribute.Value);

            //load child properties, if any exist
            var childPropertiesElement = item.Element(PropertyContainer.Tag);
            if (childPropertiesElement != null)
            {
                // Child elements are rebuilt by the container through the full type names stored
                // in them.
                this.PropertyContainer.Load(childPropertiesElement);
            }
            return this;
        }

        public virtual XElement Save()
        {
            return new XElement(Tag,
                    new XAttribute(idTag, Id.ToString()),                  //id
                    Name == null ? null : new XAttribute(nameTag, Name),  //name
                    new XAttribute(FullTypeTag, GetType().AssemblyQualifiedName),   //full type (used when loading)
                    new XAttribute(categoryTag, IsCategory),              //is category?
                    new XAttribute(collapsedTag, IsCollapsed),            //is collapsed?
                    new XAttribute(selectedTag, IsSelected),              //is selected?
                    new XAttribute(extendableTag, IsExtendable),          //is extendable?

                    this.PropertyContainer.Save()                   //save child properties
                );
        }

        protected virtual void UpdateName()
        {
        }
    }
}
