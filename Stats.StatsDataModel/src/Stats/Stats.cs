using System;
using System.IO;
using System.Xml.Linq;
using Stats.StatsDataModel.Stats.Definitions;
using Stats.StatsDataModel.Stats.Definitions.Fields;
using Stats.StatsDataModel.Stats.Fields;
using Stats.StatsDataModel.Stats.Object;

namespace Stats.StatsDataModel.Stats
{
    /// <summary>
    /// One stats table (a .stats file): the stat objects of one stat object definition, plus the
    /// editor state of the open table (current cell, sorting, filter).
    /// </summary>
    public sealed class Stats
    {
        public static readonly string Tag = "stats";
        private static readonly string definitionIdTag = "stat_object_definition_id";

        /// <summary>
        /// The table's name (its file name without extension).
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// The open tables of the project this table belongs to; null for a table read outside a
        /// project.
        /// </summary>
        public StatsContainer Owner { get; set; }

        public StatObjectDefinition StatObjectDefinition { get; set; }

        public StatObjectContainer Container { get; }

        public StatObject CurrentStatObject { get; set; }

        public int CurrentFieldIndex { get; set; } = -1;

        /// <summary>
        /// Index of the column selected as a whole, or -1.
        /// </summary>
        public int SelectedFieldIndex { get; set; } = -1;

        public StatObjectFieldDefinition SortingFieldDefinition { get; set; }

        public Filter.Filter Filter { get; set; } = new Filter.Filter();

        /// <summary>
        /// When set, Load ends the table with an empty stat object: the editor's blank last row
        /// for typing a new stat. Empty stat objects are neither saved nor compiled.
        /// </summary>
        public bool ShouldCreateEmptyStatOnLoad { get; set; } = true;

        public Stats(StatsContainer owner)
        {
            Owner = owner;
            Container = new StatObjectContainer { Owner = this };
        }

        /// <summary>
        /// Reads the definition id, resolved against the loaded definitions, then the stat
        /// objects.
        /// </summary>
        public Stats Load(XElement item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            if (item.Name != Tag) throw new InvalidDataException("Cannot load stats because item is invalid");

            Guid id;
            var idAttribute = item.Attribute(definitionIdTag);
            if (idAttribute == null || !Guid.TryParse(idAttribute.Value, out id))
                throw new InvalidDataException("Cannot load stats because definition id attribute is missing or invalid");

            StatObjectDefinition definition;
            if (!StatObjectDefinitionManager.Instance.Container.Items.TryGetValue(id, out definition))
                throw new InvalidDataException($"Cannot load stats because definition {id} is unknown");
            StatObjectDefinition = definition;

            Container.Items.Clear();
            var statObjects = item.Element(StatObjectContainer.Tag);
            if (statObjects != null)
            {
                Container.Load(statObjects);
            }

            if (ShouldCreateEmptyStatOnLoad)
            {
                var empty = StatObjectDefinition.Create();
                ((NameStatObjectField)empty.Container.Items[StatObject.NameFieldName]).StatObjectName = StatObject.EmptyStatObjectName;
                empty.IsEmpty = true;
                empty.Index = empty.VisibleIndex = (uint)Container.Items.Count;
                empty.Owner = Container;
                Container.Items.Add(empty.Name, empty);
            }
            return this;
        }

        public XElement Save()
        {
            return new XElement(Tag, new XAttribute(definitionIdTag, StatObjectDefinition?.Id ?? Guid.Empty), Container.Save());
        }
    }
}
