/*
 * Models one kind of stats table and is both its file format and its factory. Load reads a
 * "stat_object_definition" element with its id, flags and field definitions, Save writes the same
 * shape, and Create builds a stat object with one field per field definition. The field
 * definitions live in a container created in the constructor and owned by this definition.
 * CreateSubStat builds on Create and links the new object to a parent.
 */
using System;
using System.IO;
using System.Xml.Linq;
using Stats.StatsDataModel.Stats.Definitions.Fields;
using Stats.StatsDataModel.Stats.Object;

namespace Stats.StatsDataModel.Stats.Definitions
{
    /// <summary>
    /// The layout of one kind of stats table: its fields, category and export settings.
    /// </summary>
    public sealed class StatObjectDefinition
    {
        public static readonly string Tag = "stat_object_definition";
        private static readonly string idTag = "id";
        private static readonly string nameTag = "name";
        private static readonly string categoryTag = "category";
        private static readonly string exportTypeTag = "export_type";
        private static readonly string compilationTypeTag = "compilation_type";
        private static readonly string indexTag = "index";
        private static readonly string shouldBeCompiledTag = "should_be_compiled";
        private static readonly string canHaveSubStatsTag = "can_have_substats";
        private static readonly string canBeOverridenTag = "can_be_overriden";

        /// <summary>
        /// A new definition gets a fresh id; Load replaces it and requires a valid one in the
        /// element.
        /// </summary>
        public Guid Id { get; set; } = Guid.NewGuid();

        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Folder under a project's Stats directory that holds tables of this definition.
        /// </summary>
        public string Category { get; set; } = string.Empty;

        /// <summary>
        /// Selects the compiler and the "type" line of the compiled stats.
        /// </summary>
        public string ExportType { get; set; } = string.Empty;

        public string CompilationType { get; set; } = string.Empty;

        public int Index { get; set; }

        public bool ShouldBeCompiled { get; set; } = true;

        public bool CanHaveSubStats { get; set; }

        public bool CanBeOverriden { get; set; }

        public StatObjectDefinitionContainer Owner { get; set; }

        public StatObjectFieldDefinitionContainer Container { get; }

        public StatObjectDefinition()
        {
            Container = new StatObjectFieldDefinitionContainer(this);
        }

        /// <summary>
        /// Creates a stat object holding one empty field per field definition.
        /// </summary>
        public StatObject Create()
        {
            var statObject = new StatObject(this);
            // The stat object's field container is pointed at its owner before any field is
            // created against it.
            statObject.Container.Owner = statObject;
            foreach (var fieldDefinition in Container.Items.Values)
            {
                var field = fieldDefinition.Create(statObject.Container);
                // Each field takes its definition's name, which is also its key; the field
                // definition container is keyed by the same names, so no two fields share a key.
                field.Name = fieldDefinition.Name;
                statObject.Container.Items.Add(field.Name, field);
            }
            return statObject;
        }

        /// <summary>
        /// Creates a sub-stat of parent: it inherits from the parent through the "Using" field.
        /// </summary>
        public StatObject CreateSubStat(StatObject parent)
        {
            if (parent == null) throw new ArgumentNullException(nameof(parent));

            var statObject = Create();
            statObject.IsSubStat = true;
            statObject.BaseClass = parent;
            return statObject;
        }

        public StatObjectDefinition Load(XElement item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            if (item.Name != Tag) throw new InvalidDataException("Cannot load stat object definition because item is invalid");

            Guid id;
            var idAttribute = item.Attribute(idTag);
            // The id must be present and parse as a Guid in any form Guid.TryParse accepts;
            // otherwise loading stops before any other value is read.
            if (idAttribute == null || !Guid.TryParse(idAttribute.Value, out id))
                throw new InvalidDataException("Cannot load stat object definition because id attribute is missing or invalid");
            Id = id;

            var name = item.Attribute(nameTag);
            if (name == null || string.IsNullOrEmpty(name.Value))
                throw new InvalidDataException("Cannot load stat object definition because name attribute is missing");
            Name = name.Value;

            Category = item.Attribute(categoryTag)?.Value ?? string.Empty;
            ExportType = item.Attribute(exportTypeTag)?.Value ?? string.Empty;
            CompilationType = item.Attribute(compilationTypeTag)?.Value ?? string.Empty;

            int index;
            // Index is not reset: a missing or non-numeric index attribute keeps whatever Index
            // held before, which is 0 on a new definition.
            if (int.TryParse(item.Attribute(indexTag)?.Value, out index))
            {
                Index = index;
            }

            // Missing flags default to true for ShouldBeCompiled and to false for the other two;
            // present text goes through bool.Parse, so anything but true or false in any letter
            // case throws FormatException.
            ShouldBeCompiled = item.Attribute(shouldBeCompiledTag) == null || bool.Parse(item.Attribute(shouldBeCompiledTag).Value);
            CanHaveSubStats = item.Attribute(canHaveSubStatsTag) != null && bool.Parse(item.Attribute(canHaveSubStatsTag).Value);
            CanBeOverriden = item.Attribute(canBeOverridenTag) != null && bool.Parse(item.Attribute(canBeOverridenTag).Value);

            var fields = item.Element(StatObjectFieldDefinitionContainer.Tag);
            // A definition without its field_definitions element is rejected, and the values read
            // above are already applied when this throws.
            if (fields == null)
                throw new InvalidDataException("Cannot load stat object definition because field definitions are missing");
            Container.Load(fields);
            return this;
        }

        public XElement Save()
        {
            // Every attribute is always written, null texts as empty, with the field definitions
            // as the only child element; Owner is not saved.
            return new XElement(Tag,
                new XAttribute(idTag, Id),
                new XAttribute(nameTag, Name),
                new XAttribute(categoryTag, Category ?? string.Empty),
                new XAttribute(exportTypeTag, ExportType ?? string.Empty),
                new XAttribute(compilationTypeTag, CompilationType ?? string.Empty),
                new XAttribute(indexTag, Index),
                new XAttribute(shouldBeCompiledTag, ShouldBeCompiled),
                new XAttribute(canHaveSubStatsTag, CanHaveSubStats),
                new XAttribute(canBeOverridenTag, CanBeOverriden),
                Container.Save());
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
