/*
 * Holds an optional double value for a stat object field. The value is written and read as
 * invariant-culture text, so the stored form does not depend on the machine's locale. Load reads
 * the value attribute only when the inherited value has not been cleared. Save skips the field
 * unless it has a value or that flag is set.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using Stats.StatsDataModel.Stats.Definitions.Fields;

namespace Stats.StatsDataModel.Stats.Fields
{
	public sealed class FloatStatObjectField : StatObjectField
	{
		public double? Value;

		public override bool IsContentEmpty
		{
			get
			{
				if (!Value.HasValue)
				{
					return true;
				}
				// A present value still counts as empty when the definition is marked internal.
				return StatObjectFieldDefinition.IsInternal;
			}
		}

		public override bool HasInhertitableValues => true;

		public override string ValueAsString => Value?.ToString(CultureInfo.InvariantCulture) ?? string.Empty;

		public override string UnderlyingValueAsString => Value?.ToString(CultureInfo.InvariantCulture) ?? string.Empty;

		public FloatStatObjectField(FloatStatObjectFieldDefinition definition)
			: base(definition)
		{
		}

		private FloatStatObjectField(FloatStatObjectField other)
			: base(other)
		{
			Value = other.Value;
		}

		public override StatObjectField Clone()
		{
			return new FloatStatObjectField(this);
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
				double result = 0.0;
				// Unlike the integer field, an empty attribute is not treated as no value: it
				// fails to parse and throws.
				Value = (double.TryParse(valueAttribute.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? new double?(result) : throw new InvalidDataException("Cannot load stats because value attribute is invalid"));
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
			xElement.Add(new XAttribute(valueTag, Value?.ToString(CultureInfo.InvariantCulture) ?? string.Empty));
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
				return Value.HasValue;
			}
			return true;
		}

		public override bool TryParse(string stringValue)
		{
			NumberStyles @float = NumberStyles.Float;
			// Parses the text as a single-precision float and widens it into the double Value. On
			// failure, Value is left unchanged.
			if (float.TryParse(stringValue, @float, CultureInfo.InvariantCulture, out var result))
			{
				Value = result;
				return true;
			}
			return false;
		}
	}
}
