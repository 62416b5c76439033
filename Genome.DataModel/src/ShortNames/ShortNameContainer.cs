/*
 * Fills its list of short names from one short_names XML element, giving each ShortName this
 * container as Owner before it loads its own element.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Genome.DataModel.ShortNames
{
    /// <summary>
    /// Holds the short names of one "short_names" element; Owner is the category, if any.
    /// </summary>
    public sealed class ShortNameContainer
    {
        public const string Tag = "short_names";

        public Category Owner { get; set; }

        public List<ShortName> Names { get; } = new List<ShortName>();

        public void Clear()
        {
            Names.Clear();
        }

        public ShortNameContainer Load(XElement item)
        {
            // Clear runs before the checks, so a null or wrongly named element still leaves Names
            // empty before the exception is thrown.
            Clear();

            if (item == null) throw new ArgumentNullException(nameof(item));
            if (item.Name.ToString() != Tag)
                throw new InvalidDataException("It is not a short name container");

            item.Elements(ShortName.Tag).ToList().ForEach(e => Names.Add(new ShortName { Owner = this }.Load(e)));
            return this;
        }
    }
}
