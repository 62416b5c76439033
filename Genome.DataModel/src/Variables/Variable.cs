/*
 * Base for typed variables: it carries identity, name, tooltip, editability and an external flag,
 * plus XML persistence that subclasses extend with their default value. Each concrete variable
 * nests a Factory subclass. The base constructor finds that factory by reflection to fill Type,
 * and VariableContainer uses the stored type attributes to pick it again on load. Load clears
 * before reading, so subclass Clear overrides reset defaults before any attribute is read.
 */
namespace Genome.DataModel.Variables
{
    using Genome.DataModel.Property;
    using BelraLor.Property;
    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Xml.Linq;

    public abstract class Variable : Entity
    {
        public static readonly string Tag = "variable";
        public static readonly string IdTag = "id";
        public static readonly string DefaultValueTag = "default";
        public static readonly string IsExternalTag = "external";
        private static readonly string nameTag = "name";
        private static readonly string tooltipTag = "tooltip";
        private static readonly string editableTag = "editable";
        public static readonly string DefaultValuePropertyName = "DefaultValue";

        protected Variable()
        {
            // VariableFactory searches for the factory nested in the runtime type, so each
            // concrete variable must declare one or construction throws.
            this.Type = new VariableTypeProperty(this, "Type") { Value = this.VariableFactory.Type };
        }

        protected Variable(Variable variable) : base(variable)
        {
            this.Type = new VariableTypeProperty(this, "Type") { Value = variable.Type.Value };
            this.Name = variable.Name;
            this.Tooltip = variable.Tooltip;
            this.Editable = variable.Editable;
            this.IsExternal = variable.IsExternal;
        }

        public abstract Variable Clone();
        /// <summary>
        /// Subclasses call this first and then reset their own default value.
        /// </summary>
        public virtual void Clear()
        {
            this.Id = Guid.Empty;
            this.Name = string.Empty;
            this.Tooltip = string.Empty;
            this.Editable = true;
            this.IsExternal = false;
        }

        /// <summary>
        /// Steps run in a fixed order: validation, then Clear through the virtual override, then
        /// the required id and name, then the optional tooltip, editable and external attributes.
        /// </summary>
        public virtual Variable Load(XElement item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            if (item.Name.ToString() != Tag)
            {
                throw new InvalidDataException("Cannot load an animation blueprint because item is invalid");
            }
            this.Clear();
            // The id and name attributes are required: a missing one throws
            // NullReferenceException, and a malformed id or boolean throws FormatException.
            this.Id = new Guid(item.Attribute(IdTag).Value);
            this.Name = item.Attribute(nameTag).Value;
            if (item.Attribute(tooltipTag) != null)
            {
                this.Tooltip = item.Attribute(tooltipTag).Value;
            }
            if (item.Attribute(editableTag) != null)
            {
                this.Editable = bool.Parse(item.Attribute(editableTag).Value);
            }
            if (item.Attribute(IsExternalTag) != null)
            {
                this.IsExternal = bool.Parse(item.Attribute(IsExternalTag).Value);
            }
            return this;
        }

        public virtual XElement Save()
        {
            // Writes both the type's full name and its assembly-qualified name; for a
            // FloatVariable these are "System.Single" and System.Single's assembly-qualified name.
            // IsSelected and the default value are not written here; subclasses append the
            // default.
            XAttribute[] content = new XAttribute[] { new XAttribute(nameTag, this.Name), new XAttribute(IdTag, base.Id.ToString()), new XAttribute(Factory.Tag, this.Type.Value.ToString()), new XAttribute(Factory.FullTag, this.Type.Value.AssemblyQualifiedName), new XAttribute(tooltipTag, this.Tooltip), new XAttribute(editableTag, this.Editable.ToString()), new XAttribute(IsExternalTag, this.IsExternal.ToString()) };
            return new XElement(Tag, content);
        }

        public Factory VariableFactory
        {
            get
            {
                // On each access this scans every type in all loaded assemblies for one that
                // derives directly from Factory and is nested in the runtime variable type. First
                // throws when none exists, and each access creates a new factory instance.
                Type factoryType = (from t in AppDomain.CurrentDomain.GetAssemblies().SelectMany<Assembly, Type>(BelraLor.AssemblyExtension.GetLoadableTypes) where t.BaseType == typeof(Factory) && t.DeclaringType == base.GetType() select t).First<Type>();
                return (factoryType.Assembly.CreateInstance(factoryType.FullName) as Factory);
            }
        }

        public VariableTypeProperty Type { get; }

        /// <summary>
        /// Neither the copy constructor nor Save carries this flag.
        /// </summary>
        public bool IsSelected { get; set; }

        public bool IsExternal { get; set; }

        public string Name { get; set; } = string.Empty;

        public string Tooltip { get; set; } = string.Empty;

        public bool Editable { get; set; } = true;

        /// <summary>
        /// Links a value type to its variable class; Tag and FullTag name the attributes under
        /// which Save writes that type.
        /// </summary>
        public abstract class Factory
        {
            public static readonly string Tag = "type";
            public static readonly string FullTag = "full_type";

            protected Factory()
            {
            }

            public abstract Variable CreateVariable();

            public abstract Type Type { get; }
        }
    }
}
