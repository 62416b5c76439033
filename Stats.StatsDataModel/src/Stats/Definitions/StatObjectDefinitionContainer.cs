/*
 * Turns the stat object definitions element into an id-keyed set and back: Load empties the set
 * and reads each direct child with the definition tag, ignoring other children. Save writes the
 * definitions sorted by Index, whatever the dictionary order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Stats.StatsDataModel.Stats.Definitions
{
    /// <summary>
    /// All stat object definitions of a definitions file (.sod), keyed by id.
    /// </summary>
    public sealed class StatObjectDefinitionContainer
    {
        public static readonly string Tag = "stat_object_definitions";

        public Dictionary<Guid, StatObjectDefinition> Items { get; } = new Dictionary<Guid, StatObjectDefinition>();

        public StatObjectDefinitionContainer Load(XElement item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            if (item.Name != Tag) throw new InvalidDataException("Cannot load stat object definitions because item is invalid");

            Items.Clear();
            foreach (var element in item.Elements(StatObjectDefinition.Tag))
            {
                // Owner is set before Load runs, so the definition can already reach its container
                // while loading.
                var definition = new StatObjectDefinition { Owner = this }.Load(element);
                // Dictionary.Add throws on a repeated Id, which leaves the definitions read before
                // it in Items.
                Items.Add(definition.Id, definition);
            }
            return this;
        }

        public XElement Save()
        {
            return new XElement(Tag, Items.Values.OrderBy(definition => definition.Index).Select(definition => definition.Save()));
        }
    }
}
