/*
 * Holds the field definitions of one stat object definition and converts them to and from a
 * "field_definitions" element. Each child is turned into the subclass named by its type attribute
 * through StatObjectFieldDefinitionFactory, linked to this container and then loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Stats.StatsDataModel.Stats.Definitions.Fields
{
    /// <summary>
    /// The field definitions of one stat object definition, keyed by field name.
    /// </summary>
    public sealed class StatObjectFieldDefinitionContainer
    {
        public static readonly string Tag = "field_definitions";

        public StatObjectDefinition Owner { get; set; }

        public Dictionary<string, StatObjectFieldDefinition> Items { get; } = new Dictionary<string, StatObjectFieldDefinition>();

        public StatObjectFieldDefinitionContainer(StatObjectDefinition owner)
        {
            Owner = owner;
        }

        public StatObjectFieldDefinitionContainer Load(XElement item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            if (item.Name != Tag) throw new InvalidDataException("Cannot load stat field definitions because item is invalid");

            // Existing definitions are dropped first, so a failing child leaves only the ones read
            // before it.
            Items.Clear();
            var factory = new StatObjectFieldDefinitionFactory();
            // Only field_definition children are read; other elements are ignored.
            foreach (var element in item.Elements(StatObjectFieldDefinition.Tag))
            {
                var typeName = element.Attribute(StatObjectFieldDefinition.TypeTag)?.Value;
                var definition = factory.Create(typeName);
                if (definition == null)
                    throw new InvalidDataException($"Cannot load stat field definition because type '{typeName}' is unknown");

                definition.Init(this);
                definition.Load(element);
                // Field names are the keys of the fields of every stat object, so a repeated name
                // makes Add throw.
                Items.Add(definition.Name, definition);
            }
            return this;
        }

        public XElement Save()
        {
            // Definitions are written in Index order, so indices 2, 0, 1 are saved as 0, 1, 2.
            return new XElement(Tag, Items.Values.OrderBy(definition => definition.Index).Select(definition => definition.Save()));
        }
    }
}
