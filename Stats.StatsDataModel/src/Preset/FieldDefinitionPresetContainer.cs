/*
 * Loads and saves the column layouts of one preset as a "fields" element of "field" children, each
 * read by FieldDefinitionPreset and keyed by its field name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Stats.StatsDataModel.Preset
{
    /// <summary>
    /// The column layouts of a preset, keyed by field definition name.
    /// </summary>
    public sealed class FieldDefinitionPresetContainer
    {
        public static readonly string Tag = "fields";

        public Dictionary<string, FieldDefinitionPreset> Items { get; } = new Dictionary<string, FieldDefinitionPreset>();

        public void Clear()
        {
            Items.Clear();
        }

        public FieldDefinitionPresetContainer Load(XElement item)
        {
            Clear();
            // Only "field" children are read; item itself must not be null.
            foreach (var element in item.Elements(FieldDefinitionPreset.Tag))
            {
                var preset = new FieldDefinitionPreset().Load(element);
                // Two layouts for the same field name make Add throw ArgumentException, leaving
                // the earlier ones loaded.
                Items.Add(preset.FieldDefinitionName, preset);
            }
            return this;
        }

        public XElement Save()
        {
            // Layouts are written in visible order, so visible indices 2, 0, 1 are saved as 0, 1,
            // 2; order does not matter on load, which keys by name.
            return new XElement(Tag, Items.Values.OrderBy(preset => preset.VisibleIndex).Select(preset => preset.Save()));
        }
    }
}
