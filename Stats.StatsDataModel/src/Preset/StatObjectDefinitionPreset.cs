/*
 * Holds one named column layout for a stat object definition. GetDefault fills the container from
 * a definition's fields, Load replaces it from a "preset" element, and Save writes it back. The
 * name is not part of the element, so Load leaves Name as it was and Save does not record it.
 */
using System;
using System.IO;
using System.Xml.Linq;
using Stats.StatsDataModel.Stats.Definitions;

namespace Stats.StatsDataModel.Preset
{
    /// <summary>
    /// A named column layout of a stat object definition, saved as one file per preset.
    /// </summary>
    public sealed class StatObjectDefinitionPreset
    {
        public static readonly string Tag = "preset";

        public string Name { get; set; } = string.Empty;

        public StatObjectDefinition Definition { get; }

        public FieldDefinitionPresetContainer Container { get; } = new FieldDefinitionPresetContainer();

        public StatObjectDefinitionPreset(StatObjectDefinition definition)
        {
            Definition = definition;
        }

        /// <summary>
        /// Fills this preset with the definition's own layout: default widths, field order, all
        /// visible.
        /// </summary>
        public StatObjectDefinitionPreset GetDefault(StatObjectDefinition definition)
        {
            // The layout is built from the definition argument, not from the Definition property.
            if (definition == null) throw new ArgumentNullException(nameof(definition));

            Container.Clear();
            foreach (var field in definition.Container.Items.Values)
            {
                // Each column gets its field class's default width, such as 100, rather than the
                // field's saved FieldLength, and the field's Index becomes its visible position.
                Container.Items.Add(field.Name, new FieldDefinitionPreset
                {
                    FieldDefinitionName = field.Name,
                    Width = field.DefaultFieldLength,
                    VisibleIndex = (int)field.Index,
                    IsVisible = true
                });
            }
            return this;
        }

        public StatObjectDefinitionPreset Load(XElement item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            if (item.Name != Tag) throw new InvalidDataException("Cannot load preset because item is invalid");

            // A missing "fields" child is treated as an empty one, so the preset loads with no
            // column layouts instead of failing.
            Container.Load(item.Element(FieldDefinitionPresetContainer.Tag) ?? new XElement(FieldDefinitionPresetContainer.Tag));
            return this;
        }

        public XElement Save()
        {
            return new XElement(Tag, Container.Save());
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
