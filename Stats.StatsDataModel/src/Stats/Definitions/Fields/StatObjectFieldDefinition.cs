/*
 * Base of every stat field definition: it holds the column settings shared by all field types and
 * converts them to and from a "field_definition" element. Creating the matching field is left to
 * each subclass. The concrete class is named in the type attribute through FieldTypeName, which is
 * how the definition container picks the class again when reading. Load always starts from Clear
 * so that attributes absent from the element fall back to defaults. Subclasses extend Load, Save
 * and Clear by calling the base versions first.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Stats.StatsDataModel.Attributes;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.StatsDataModel.Stats.Definitions.Fields
{
    /// <summary>
    /// Describes one column of a stat object definition: its name, how it is shown in the editor
    /// and how it is exported. Subclasses create the matching field.
    /// </summary>
    public abstract class StatObjectFieldDefinition
    {
        /// <summary>
        /// Sort order is neither saved nor loaded, and Clear does not reset it; it lives only in
        /// memory and is carried over only by CopyFrom.
        /// </summary>
        public enum ESortOrder
        {
            None,
            Ascending,
            Descending
        }

        /// <summary>
        /// Name prefix of fields added in the definition editor.
        /// </summary>
        public const string DefaultFieldNamePrefix = "New_Field_";

        public static readonly string Tag = "field_definition";
        public static readonly string TypeTag = "type";
        private static readonly string nameTag = "name";
        private static readonly string displayNameTag = "display_name";
        private static readonly string descriptionTag = "description";
        private static readonly string exportNameTag = "export_name";
        private static readonly string exportTypeTag = "export_type";
        private static readonly string compilationTypeTag = "compilation_type";
        private static readonly string indexTag = "index";
        private static readonly string visibleIndexTag = "visible_index";
        private static readonly string isVisibleTag = "is_visible";
        private static readonly string isInternalTag = "is_internal";
        private static readonly string isCompiledTag = "is_compiled";
        private static readonly string fieldLengthTag = "field_length";
        private static readonly string colorTag = "color";
        private static readonly string fieldColorTag = "field_color";

        public StatObjectFieldDefinitionContainer Owner { get; set; }

        public string Name { get; set; } = string.Empty;

        public string DisplayName { get; set; } = string.Empty;

        public string Description { get; set; } = string.Empty;

        public string ExportName { get; set; } = string.Empty;

        public string ExportType { get; set; } = string.Empty;

        public string CompilationType { get; set; } = string.Empty;

        /// <summary>
        /// Column position in the definition; also the order of fields in the compiled output.
        /// </summary>
        public uint Index { get; set; }

        public int VisibleIndex { get; set; }

        public bool IsVisible { get; set; } = true;

        /// <summary>
        /// Internal fields are neither shown as columns nor compiled.
        /// </summary>
        public bool IsInternal { get; set; }

        public bool IsCompiled { get; set; } = true;

        /// <summary>
        /// Like SortOrder, IsSelected is not part of the saved element and lasts only as long as
        /// this object.
        /// </summary>
        public bool IsSelected { get; set; }

        public int FieldLength { get; set; }

        public string Color { get; set; } = string.Empty;

        public string FieldColor { get; set; } = string.Empty;

        public ESortOrder SortOrder { get; set; }

        /// <summary>
        /// The constructor reads this through a virtual call, so an override runs before the
        /// subclass constructor body and must not rely on subclass fields; it is also the fallback
        /// width in Load and Clear.
        /// </summary>
        public virtual int DefaultFieldLength { get { return 100; } }

        /// <summary>
        /// The first type name given to this class, written as the type attribute.
        /// </summary>
        public string FieldTypeName
        {
            get
            {
                // Only an attribute declared on the concrete class counts, since inherited ones
                // are not searched; a class without one is written under its own class name
                // instead.
                var attribute = GetType().GetCustomAttributes(typeof(FieldTypeNameAttribute), false).FirstOrDefault() as FieldTypeNameAttribute;
                return attribute?.FieldTypeName ?? GetType().Name;
            }
        }

        protected StatObjectFieldDefinition()
        {
            FieldLength = DefaultFieldLength;
        }

        public abstract StatObjectField Create(StatObjectFieldContainer owner);

        /// <summary>
        /// The container calls this before Load, so the definition knows its owner while loading.
        /// </summary>
        public void Init(StatObjectFieldDefinitionContainer owner)
        {
            Owner = owner;
        }

        /// <summary>
        /// Copies the shared settings of another definition, e.g. when a field changes its type.
        /// </summary>
        public void CopyFrom(StatObjectFieldDefinition other)
        {
            // Every shared setting, Name and Index included, is taken over; Owner and settings
            // declared in subclasses, such as TableName or Enumeration, are not.
            if (other == null) throw new ArgumentNullException(nameof(other));

            Name = other.Name;
            DisplayName = other.DisplayName;
            Description = other.Description;
            ExportName = other.ExportName;
            ExportType = other.ExportType;
            CompilationType = other.CompilationType;
            Index = other.Index;
            VisibleIndex = other.VisibleIndex;
            IsVisible = other.IsVisible;
            IsInternal = other.IsInternal;
            IsCompiled = other.IsCompiled;
            IsSelected = other.IsSelected;
            FieldLength = other.FieldLength;
            Color = other.Color;
            FieldColor = other.FieldColor;
            SortOrder = other.SortOrder;
        }

        public virtual StatObjectFieldDefinition Load(XElement item)
        {
            // Clear runs before any check, so a rejected element still resets this definition, and
            // a failure further down leaves it half loaded.
            Clear();
            if (item == null) throw new ArgumentNullException(nameof(item));
            if (item.Name != Tag) throw new InvalidDataException("Cannot load stat field definition because item is invalid");

            var name = item.Attribute(nameTag);
            if (name == null || string.IsNullOrEmpty(name.Value))
                throw new InvalidDataException("Cannot load stat field definition because name attribute is missing");
            Name = name.Value;

            // Display and export names default to the field name.
            DisplayName = item.Attribute(displayNameTag)?.Value ?? Name;
            ExportName = item.Attribute(exportNameTag)?.Value ?? Name;
            Description = item.Attribute(descriptionTag)?.Value ?? string.Empty;
            ExportType = item.Attribute(exportTypeTag)?.Value ?? string.Empty;
            CompilationType = item.Attribute(compilationTypeTag)?.Value ?? string.Empty;
            Color = item.Attribute(colorTag)?.Value ?? string.Empty;
            FieldColor = item.Attribute(fieldColorTag)?.Value ?? string.Empty;

            Index = ReadUInt(item, indexTag, 0);
            // VisibleIndex falls back to Index: an element with index="3" and no visible_index
            // loads VisibleIndex 3.
            VisibleIndex = (int)ReadUInt(item, visibleIndexTag, Index);
            FieldLength = (int)ReadUInt(item, fieldLengthTag, (uint)DefaultFieldLength);
            // Boolean attributes go through bool.Parse, which accepts true or false in any letter
            // case; other text such as 1 throws FormatException rather than InvalidDataException.
            IsVisible = ReadBool(item, isVisibleTag, true);
            IsInternal = ReadBool(item, isInternalTag, false);
            IsCompiled = ReadBool(item, isCompiledTag, true);
            return this;
        }

        public virtual XElement Save()
        {
            var element = new XElement(Tag,
                new XAttribute(TypeTag, FieldTypeName),
                new XAttribute(nameTag, Name),
                new XAttribute(displayNameTag, DisplayName ?? string.Empty),
                new XAttribute(exportNameTag, ExportName ?? string.Empty),
                new XAttribute(indexTag, Index),
                new XAttribute(visibleIndexTag, VisibleIndex),
                new XAttribute(fieldLengthTag, FieldLength),
                new XAttribute(isVisibleTag, IsVisible),
                new XAttribute(isInternalTag, IsInternal),
                new XAttribute(isCompiledTag, IsCompiled));
            // Optional attributes are written only when non-empty, and Load reads a missing one
            // back as empty, so the round trip keeps the value. Display and export names are
            // always written: an empty one stays empty on reload, whereas an absent one would come
            // back as Name.
            AddIfNotEmpty(element, descriptionTag, Description);
            AddIfNotEmpty(element, exportTypeTag, ExportType);
            AddIfNotEmpty(element, compilationTypeTag, CompilationType);
            AddIfNotEmpty(element, colorTag, Color);
            AddIfNotEmpty(element, fieldColorTag, FieldColor);
            return element;
        }

        protected virtual void Clear()
        {
            // Resets everything Load reads; subclasses override this to reset their own settings
            // too, and base.Load calls the override.
            Name = DisplayName = Description = ExportName = ExportType = CompilationType = string.Empty;
            Color = FieldColor = string.Empty;
            Index = 0;
            VisibleIndex = 0;
            IsVisible = true;
            IsInternal = false;
            IsCompiled = true;
            FieldLength = DefaultFieldLength;
        }

        public override string ToString()
        {
            return Name;
        }

        private static void AddIfNotEmpty(XElement element, string tag, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                element.Add(new XAttribute(tag, value));
            }
        }

        /// <summary>
        /// Returns defaultValue only when the attribute is absent. Present text must be an unsigned
        /// integer in the invariant culture, so "-1" or "abc" throws InvalidDataException naming
        /// the attribute, while " 12 " reads as 12.
        /// </summary>
        private static uint ReadUInt(XElement item, string tag, uint defaultValue)
        {
            var attribute = item.Attribute(tag);
            if (attribute == null) return defaultValue;
            uint result;
            if (!uint.TryParse(attribute.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                throw new InvalidDataException($"Cannot load stat field definition because {tag} attribute is invalid");
            return result;
        }

        private static bool ReadBool(XElement item, string tag, bool defaultValue)
        {
            var attribute = item.Attribute(tag);
            return attribute == null ? defaultValue : bool.Parse(attribute.Value);
        }
    }
}
