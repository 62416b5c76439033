/*
 * Holds a field whose value is a single item of the enumeration named by its definition. TryParse
 * picks the item by its exact value text. XML stores the item's index together with the
 * enumeration name, and Load checks that name, then the index range, before taking the item at
 * that position. Value is read from XML only when the inherited value has not been cleared, after
 * base Load has reset it to null through Clear.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Stats.StatsDataModel.Stats.Definitions.Fields;
using Stats.StatsDataModel.Stats.Types.Enumeration;

namespace Stats.StatsDataModel.Stats.Fields
{
	public sealed class EnumerationStatObjectField : StatObjectField
	{
		private static readonly string enumerationTypeNameTag = "enumeration_type_name";

		public EnumerationItem Value { get; set; }

		public Enumeration Enumeration => ((EnumerationStatObjectFieldDefinition)StatObjectFieldDefinition).Enumeration;

		public override bool IsContentEmpty => Value == null;

		public override bool HasInhertitableValues => true;

		public override string ValueAsString
		{
			get
			{
				if (!IsContentEmpty)
				{
					// Looks the item up again by its Index instead of returning Value.Value, so
					// the text comes from the enumeration's current list.
					return Enumeration.Items.Items[Value.Index].Value;
				}
				return string.Empty;
			}
		}

		public override string UnderlyingValueAsString
		{
			get
			{
				if (Value == null)
				{
					return string.Empty;
				}
				return Enumeration.Items.Items[Value.Index].Value;
			}
		}

		private EnumerationStatObjectField(EnumerationStatObjectField field)
			: base(field)
		{
			Value = field.Value;
		}

		public EnumerationStatObjectField(EnumerationStatObjectFieldDefinition definition)
			: base(definition)
		{
		}

		public override StatObjectField Clone()
		{
			return new EnumerationStatObjectField(this);
		}

		public override StatObjectField Load(XElement item)
		{
			base.Load(item);
			if (!IsInheritedValueCleared)
			{
				XAttribute enumerationTypeAttribute = item.Attribute(enumerationTypeNameTag);
				if (enumerationTypeAttribute == null)
				{
					throw new InvalidDataException("Cannot load stats because enumeration type name attribute is missing");
				}
				if (Enumeration.Name != enumerationTypeAttribute.Value)
				{
					throw new InvalidDataException("Cannot load stats because enumeration type name attribute is invalid");
				}
				XAttribute valueAttribute = item.Attribute(valueTag);
				if (valueAttribute == null)
				{
					throw new InvalidDataException("Cannot load stats because value attribute is missing");
				}
				if (!int.TryParse(valueAttribute.Value, out var result))
				{
					throw new InvalidDataException("Cannot load stats because enumeration index is invalid");
				}
				// Accepts 0 through Count - 1, so with three items the text "3" or "-1" throws.
				if (result < 0 || result > Enumeration.Items.Items.Count - 1)
				{
					throw new InvalidDataException("Cannot load stats because enumeration index is out of range");
				}
				Value = Enumeration.Items.Items[result];
			}
			return this;
		}

		public override XElement Save()
		{
			if (!ShouldBeSaved())
			{
				return null;
			}
			XElement xElement = base.Save();
			// The empty-string branch is reached only when the field is saved because its
			// inherited value was cleared.
			xElement.Add(new XAttribute(valueTag, Value?.Index.ToString() ?? string.Empty), new XAttribute(enumerationTypeNameTag, Enumeration.Name));
			return xElement;
		}

		protected override void Clear()
		{
			base.Clear();
			Value = null;
		}

		protected override bool ShouldBeSaved()
		{
			if (!base.ShouldBeSaved())
			{
				return Value != null;
			}
			return true;
		}

		public override bool TryParse(string stringValue)
		{
			// The comparison is exact and untrimmed. When nothing matches, Value keeps its
			// previous item and false is returned.
			EnumerationItem enumerationItem = Enumeration.Items.Items.FirstOrDefault((EnumerationItem item) => item.Value == stringValue);
			if (enumerationItem != null)
			{
				Value = enumerationItem;
				return true;
			}
			return false;
		}
	}
}
