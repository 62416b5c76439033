using System;
using System.Linq;
using BelraLor;
using BelraLor.Property;

namespace Genome.DataModel.Property
{
    /// <summary>
    /// A property whose value is one of a fixed list of items, chosen in a combo box.
    /// </summary>
    public abstract class EnumerationProperty : BelraLor.Property.Property
    {
        /// <summary>
        /// One choice: the shown name and the value it stands for.
        /// </summary>
        public sealed class Item
        {
            public Item(string name, object value)
            {
                Name = name;
                Value = value;
            }

            public string Name { get; }

            public object Value { get; }

            public override string ToString()
            {
                return Name;
            }
        }

        protected EnumerationProperty(Entity owner, string name)
            : base(owner, name)
        {
        }

        protected EnumerationProperty(Entity owner, EnumerationProperty other)
            : base(owner, other)
        {
        }

        public abstract Item[] Items { get; }

        /// <summary>
        /// The current value, compared with the item values by Equals.
        /// </summary>
        protected abstract object SelectedValue { get; }

        /// <summary>
        /// Index of the item of the current value, -1 if no item has it.
        /// </summary>
        public int SelectedIndex => Array.FindIndex(Items, item => Equals(item.Value, SelectedValue));

        public override string ValueAsString
        {
            get
            {
                var index = SelectedIndex;
                return index >= 0 ? Items[index].Name : string.Empty;
            }
        }

        /// <summary>
        /// One item per value of the enumeration, named by its Description attribute.
        /// </summary>
        protected static Item[] EnumItems(Type enumType)
        {
            return Enum.GetValues(enumType).Cast<Enum>().Select(value => new Item(value.GetDescription(), value)).ToArray();
        }
    }
}
