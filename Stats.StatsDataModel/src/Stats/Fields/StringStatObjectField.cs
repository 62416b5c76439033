/*
 * A free text field whose Value is stored, shown and exported as given. On load it reads a
 * required value attribute on top of the base field's XML, unless the inherited value is cleared.
 * Save returns null when neither the base nor a non-empty Value calls for an element.
 */
using System.IO;
using System.Xml.Linq;
using Stats.StatsDataModel.Stats.Definitions.Fields;

namespace Stats.StatsDataModel.Stats.Fields
{
	/// <summary>
	/// A free text field whose value is exported.
	/// </summary>
	public sealed class StringStatObjectField : StatObjectField
	{
		public string Value { get; set; } = string.Empty;

		public override bool IsContentEmpty => string.IsNullOrEmpty(Value);

		public override bool HasInhertitableValues => true;

		public override string ValueAsString => Value ?? string.Empty;

		public override string UnderlyingValueAsString => Value ?? string.Empty;

		public StringStatObjectField(StringStatObjectFieldDefinition definition)
			: base(definition)
		{
		}

		private StringStatObjectField(StringStatObjectField field)
			: base(field)
		{
			Value = field.Value;
		}

		public override StatObjectField Clone()
		{
			return new StringStatObjectField(this);
		}

		public override StatObjectField Load(XElement item)
		{
			base.Load(item);
			if (!IsInheritedValueCleared)
			{
				XAttribute valueAttribute = item.Attribute(valueTag);
				if (valueAttribute == null)
				{
					throw new InvalidDataException("Cannot load stats because value attribute is missing");
				}
				Value = valueAttribute.Value;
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
			xElement.Add(new XAttribute(valueTag, Value ?? string.Empty));
			return xElement;
		}

		protected override void Clear()
		{
			base.Clear();
			Value = string.Empty;
		}

		protected override bool ShouldBeSaved()
		{
			// An empty Value alone writes nothing, while a non-empty one forces an element.
			return base.ShouldBeSaved() || !string.IsNullOrEmpty(Value);
		}

		public override bool TryParse(string stringValue)
		{
			// Every string is accepted, so an edit or paste into this field never fails to parse.
			Value = stringValue;
			return true;
		}
	}
}
