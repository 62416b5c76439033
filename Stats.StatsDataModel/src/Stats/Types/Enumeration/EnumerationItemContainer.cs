using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Stats.StatsDataModel.Stats.Types.Enumeration
{
    /// <summary>
    /// The items of one enumeration, kept in Index order so Items[i].Index == i after a load.
    /// </summary>
    public sealed class EnumerationItemContainer
    {
        public static readonly string Tag = "items";

        public Enumeration Owner { get; set; }

        public List<EnumerationItem> Items { get; } = new List<EnumerationItem>();

        public EnumerationItemContainer(Enumeration owner)
        {
            Owner = owner;
        }

        public EnumerationItemContainer Load(XElement item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            if (item.Name != Tag) throw new InvalidDataException("Cannot load enumeration items because item is invalid");

            Items.Clear();
            // Items are renumbered in file order, so fields can address them by position.
            var index = 0;
            foreach (var element in item.Elements(EnumerationItem.Tag))
            {
                var enumerationItem = new EnumerationItem().Load(element);
                enumerationItem.Index = index++;
                enumerationItem.Init(this);
                Items.Add(enumerationItem);
            }
            return this;
        }

        public XElement Save()
        {
            return new XElement(Tag, Items.OrderBy(item => item.Index).Select(item => item.Save()));
        }
    }
}
