/*
 * Holds a reference to another stat object only as its name text, which is also the displayed and
 * underlying value. Load and Save add a value attribute on top of the base field's XML. Save
 * yields null when the base has nothing to save and the name is empty. Clone copies both the base
 * state and the name.
 */
using System.IO;
using System.Xml.Linq;
using Stats.StatsDataModel.Stats.Definitions.Fields;

namespace Stats.StatsDataModel.Stats.Fields
{
	/// <summary>
	/// A field naming another stat object, exported as that name.
	/// </summary>
	public sealed class StatReferenceStatObjectField : StatObjectField
	{
		public string StatObjectName { get; set; } = string.Empty;

		public override bool IsContentEmpty => string.IsNullOrEmpty(StatObjectName);

		public override bool HasInhertitableValues => true;

		public override string ValueAsString => StatObjectName ?? string.Empty;

		public override string UnderlyingValueAsString => StatObjectName ?? string.Empty;

		public StatReferenceStatObjectField(StatReferenceStatObjectFieldDefinition definition)
			: base(definition)
		{
		}

		private StatReferenceStatObjectField(StatReferenceStatObjectField field)
			: base(field)
		{
			StatObjectName = field.StatObjectName;
		}

		public override StatObjectField Clone()
		{
			return new StatReferenceStatObjectField(this);
		}

		public override StatObjectField Load(XElement item)
		{
			base.Load(item);
			// When the inherited value is cleared, the value attribute is not required and the
			// name keeps its current text; otherwise a missing attribute stops the load.
			if (!IsInheritedValueCleared)
			{
				XAttribute valueAttribute = item.Attribute(valueTag);
				if (valueAttribute == null)
				{
					throw new InvalidDataException("Cannot load stats because value attribute is missing");
				}
				StatObjectName = valueAttribute.Value;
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
			xElement.Add(new XAttribute(valueTag, StatObjectName ?? string.Empty));
			return xElement;
		}

		protected override void Clear()
		{
			base.Clear();
			StatObjectName = string.Empty;
		}

		protected override bool ShouldBeSaved()
		{
			// A non-empty name alone is enough to write an element, even when the base field would
			// skip it.
			return base.ShouldBeSaved() || !string.IsNullOrEmpty(StatObjectName);
		}

		public override bool TryParse(string stringValue)
		{
			// Any text, even null or empty, is accepted as a name, so parsing never fails.
			StatObjectName = stringValue;
			return true;
		}
	}
}
