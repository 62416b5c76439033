/*
 * Holds an optional int value for a stat object field and exposes it as a number for sorting. Load
 * leaves Value null when the value attribute is present but empty, and otherwise requires a whole
 * number. It skips the attribute entirely when the inherited value has been cleared.
 */
using System.IO;
using System.Xml.Linq;
using Stats.StatsDataModel.Stats.Definitions.Fields;

namespace Stats.StatsDataModel.Stats.Fields
{
	public sealed class IntegerStatObjectField : StatObjectField
	{
		public int? Value { get; set; }

		public override bool IsContentEmpty => !Value.HasValue;

		public override bool HasInhertitableValues => true;

		public override string ValueAsString
		{
			get
			{
				if (!Value.HasValue)
				{
					return string.Empty;
				}
				return Value.ToString();
			}
		}

		/// <summary>
		/// Returns the nullable int itself rather than its text, so ordering is numeric. For
		/// example, 9 comes before 10, whereas string order would put "10" first.
		/// </summary>
		public override object SortValue => Value;

		public override string UnderlyingValueAsString => Value?.ToString() ?? string.Empty;

		public IntegerStatObjectField(IntegerStatObjectFieldDefinition definition)
			: base(definition)
		{
		}

		private IntegerStatObjectField(IntegerStatObjectField field)
			: base(field)
		{
			Value = field.Value;
		}

		public override StatObjectField Clone()
		{
			return new IntegerStatObjectField(this);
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
				// Save writes an empty string for a null Value, so this check keeps that round
				// trip from failing.
				if (!string.IsNullOrEmpty(valueAttribute.Value))
				{
					Value = int.TryParse(valueAttribute.Value, out var result) ? result : throw new InvalidDataException("Cannot load stats because value attribute is invalid");
				}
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
			xElement.Add(new XAttribute(valueTag, Value?.ToString() ?? string.Empty));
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
			if (int.TryParse(stringValue, out var result))
			{
				Value = result;
				return true;
			}
			return false;
		}
	}
}
