/*
 * Reads and writes the stored layout of one column, a "field" element whose name, width,
 * visible_index and is_visible attributes map one to one onto the properties.
 */
using System;
using System.IO;
using System.Xml.Linq;

namespace Stats.StatsDataModel.Preset
{
    /// <summary>
    /// The layout of one column in a preset: width, position and visibility.
    /// </summary>
    public sealed class FieldDefinitionPreset
    {
        public static readonly string Tag = "field";
        private static readonly string nameTag = "name";
        private static readonly string widthTag = "width";
        private static readonly string visibleIndexTag = "visible_index";
        private static readonly string isVisibleTag = "is_visible";

        public string FieldDefinitionName { get; set; } = string.Empty;

        public int Width { get; set; }

        public int VisibleIndex { get; set; }

        public bool IsVisible { get; set; } = true;

        public FieldDefinitionPreset Load(XElement item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            if (item.Name != Tag) throw new InvalidDataException("Cannot load preset because item is invalid");

            // The name is the only required attribute, because the container keys every layout by
            // it.
            FieldDefinitionName = item.Attribute(nameTag)?.Value ?? throw new InvalidDataException("Cannot load preset because name attribute is missing");
            // A missing width or visible_index loads as 0 and a missing is_visible as true; text
            // that is not a number or a boolean makes Parse throw FormatException.
            Width = int.Parse(item.Attribute(widthTag)?.Value ?? "0");
            VisibleIndex = int.Parse(item.Attribute(visibleIndexTag)?.Value ?? "0");
            IsVisible = bool.Parse(item.Attribute(isVisibleTag)?.Value ?? "true");
            // Returning this lets callers create and load a layout in one expression.
            return this;
        }

        public XElement Save()
        {
            // Every attribute is always written, so a saved element reloads to the same values.
            return new XElement(Tag,
                new XAttribute(nameTag, FieldDefinitionName),
                new XAttribute(widthTag, Width),
                new XAttribute(visibleIndexTag, VisibleIndex),
                new XAttribute(isVisibleTag, IsVisible));
        }
    }
}
