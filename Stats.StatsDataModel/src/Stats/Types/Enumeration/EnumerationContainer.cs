/*
 * Reads and writes the enumerations element of a file. Load empties the map, then loads each child
 * in document order, numbers it from 0 and initializes it with this container before keying it by
 * name. Save writes the enumerations back sorted by that number, so file order survives a load and
 * save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Stats.StatsDataModel.Stats.Types.Enumeration
{
    /// <summary>
    /// All enumerations of a file, keyed by name.
    /// </summary>
    public sealed class EnumerationContainer
    {
        public static readonly string Tag = "enumerations";

        public Dictionary<string, Enumeration> Enumerations { get; } = new Dictionary<string, Enumeration>();

        public EnumerationContainer Load(XElement item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            if (item.Name != Tag) throw new InvalidDataException("Cannot load enumerations because item is invalid");

            // If a later element throws, the enumerations loaded before it stay in the map.
            Enumerations.Clear();
            var index = 0;
            foreach (var element in item.Elements(Enumeration.Tag))
            {
                var enumeration = new Enumeration().Load(element);
                // Index keeps file order, because Save sorts by it and does not rely on the
                // dictionary's order.
                enumeration.Index = index++;
                enumeration.Init(this);
                // A repeated name makes Add throw, so a file never holds two lists of one name.
                Enumerations.Add(enumeration.Name, enumeration);
            }
            return this;
        }

        public XElement Save()
        {
            return new XElement(Tag, Enumerations.Values.OrderBy(enumeration => enumeration.Index).Select(enumeration => enumeration.Save()));
        }
    }
}
