using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace QuaroDex.DataLayer.Property
{
    /// <summary>
    /// Class for all the datas that are symbolizing a directory in the system
    /// where properties or other PropertyGroup can be added.
    /// </summary>
    public class PropertyGroup
    {
        #region Delegates Definition
        /// <summary>
        /// Delegate for a visitor function that operates on the property groups stored in a container.
        /// </summary>
        /// <param name="pg">Current PropertyGroup from the list.</param>
        public delegate void UpdateGroups(PropertyGroup pg);

        /// <summary>
        /// Delegate for a visitor function that operates on the properties stored in a container.
        /// </summary>
        /// <param name="pa">Current Property from the list.</param>
        public delegate void UpdateProperties(Property pa);
        #endregion

        /// <summary>
        /// Unique Identifier of the PropertyGroup
        /// </summary>
        public Guid Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// The optional name of this group of properties.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Indiciates whether this group of property is collapsed in the UI.
        /// </summary>
        public bool Collapsed
        {
            get;
            set;
        }

        /// <summary>
        /// The parent group in the tree view
        /// </summary>
        public PropertyGroup Parent
        {
            get { return parent; }
            set
            {
                // Keeps the parent's Children list in step: a group is moved from the old parent's
                // list to the new one, and setting null detaches it.
                if (parent != value)
                {
                    if (parent != null)
                        parent.Children.Remove(this);
                    parent = value;
                    if (parent != null)
                        parent.Children.Add(this);
                }
            }
        }

        /// <summary>
        /// The group's children
        /// </summary>
        private List<PropertyGroup> Children
        {
            get { return children; }
        }

        /// <summary>
        /// List of Guids describing the properties that are contained in this group
        /// </summary>
        public List<Guid> Properties
        {
            get { return properties; }
        }

        #region Class Constructor
        /// <summary>
        /// Default constructor, initializes a group.
        /// </summary>
        /// <param name="propertyContainer"></param>
        public PropertyGroup(PropertyContainer propertyContainer)
        {
            if (propertyContainer == null)
                throw new ArgumentNullException("propertyContainer", "Null reference in PropertyGroup constructor");
            this.propertyContainer = propertyContainer;
        }
        #endregion

        #region Loading and Saving
        public PropertyGroup Load(XElement item)
        {
            if (item == null) throw new ArgumentNullException("item");

            Clear();

            Id = new Guid(item.Attribute("id").Value);
            // Name, id and collapsed are required attributes; a missing one throws
            // NullReferenceException.
            Name = item.Attribute("name").Value;
            Collapsed = bool.Parse(item.Attribute("collapsed").Value);

            var prop = item.Element("properties");

            // loading properties
            if (prop != null)
            {
                prop.Elements("property").ToList().ForEach(p =>
                {
                    var id = new Guid(p.Attribute("id").Value);
                    // Ids of properties not in the container are dropped, so properties must be
                    // loaded before groups.
                    if (propertyContainer.Properties.ContainsKey(id))
                    {
                        Properties.Add(id);
                    }
                });
            }

            // loading children
            var children = item.Element("children");
            if (children != null)
                children.Elements("propertygroup").ToList().ForEach(g => new PropertyGroup(propertyContainer) { Parent = this }.Load(g));

            return this;
        }

        /// <summary>
        /// Generates an xml structure that constitute the Database data.
        /// </summary>
        public XElement Save()
        {
            // save the children if any
            XElement childrenElement = null;
            if (Children.Count > 0)
            {
                childrenElement = new XElement("children");
                Children.ForEach(g => childrenElement.Add(g.Save()));
            }

            // save the properties if any
            XElement propertiesElement = null;
            if (Properties.Count > 0)
            {
                propertiesElement = new XElement("properties");
                Properties.ForEach(p => propertiesElement.Add(new XElement("property", new XAttribute("id", p.ToString()))));
            }

            return new XElement("propertygroup",
                new XAttribute("id", Id.ToString()),
                new XAttribute("name", Name),
                new XAttribute("collapsed", Collapsed.ToString()),
                propertiesElement,
                childrenElement);
        }
        #endregion

        /// <summary>
        /// Clears all contents
        /// </summary>
        public void Clear()
        {
            Children.Clear();
            Properties.Clear();
        }

        /// <summary>
        /// Depth-first search; returns the first group holding the id, or null.
        /// </summary>
        public PropertyGroup FindPropertyGroup(Guid propertyId)
        {
            if (Properties.Contains(propertyId))
                return this;

            var result = from child in Children
                         let r = child.FindPropertyGroup(propertyId)
                         where r != null
                         select r;
            return result.FirstOrDefault();
        }

        #region Variables Declaration
        private PropertyContainer propertyContainer;
        private Guid id = Guid.NewGuid();
        private string name = "Property Group";
        private PropertyGroup parent;
        private List<PropertyGroup> children = new List<PropertyGroup>();
        private List<Guid> properties = new List<Guid>();
        #endregion
    }
}
