/*
 * Holds an optional Guid and round-trips it through a field XML element. The base class writes the
 * shared attributes, and this class adds the value attribute. Load first resets the field through
 * base.Load, then reads the value only when the inherited value is not cleared. Save writes
 * nothing unless ShouldBeSaved agrees.
 */
using System;
using System.IO;
using System.Xml.Linq;
using Stats.StatsDataModel.Stats.Definitions.Fields;

namespace Stats.StatsDataModel.Stats.Fields
{
	/// <summary>
	/// A field holding an optional template id as a Guid.
	/// </summary>
	public sealed class RootTemplateStatObjectField : StatObjectField
	{
		public Guid? Id { get; set; }

		public override bool IsContentEmpty => !Id.HasValue;

		public override bool HasInhertitableValues => true;

		public override string ValueAsString => Id?.ToString() ?? string.Empty;

		public override string UnderlyingValueAsString => Id?.ToString() ?? string.Empty;

		public RootTemplateStatObjectField(RootTemplateStatObjectFieldDefinition definition)
			: base(definition)
		{
		}

		private RootTemplateStatObjectField(RootTemplateStatObjectField field)
			: base(field)
		{
			Id = field.Id;
		}

		public override StatObjectField Clone()
		{
			return new RootTemplateStatObjectField(this);
		}

		public override StatObjectField Load(XElement item)
		{
			base.Load(item);
			// With a cleared inherited value, nothing is read and Id stays null from the reset in
			// base.Load.
			if (!IsInheritedValueCleared)
			{
				XAttribute valueAttribute = item.Attribute(valueTag);
				if (valueAttribute == null)
				{
					throw new InvalidDataException("Cannot load stats because value attribute is missing");
				}
				// An empty attribute leaves Id null, matching what Save writes for a cleared
				// value.
				if (!string.IsNullOrEmpty(valueAttribute.Value))
				{
					Id = (Guid.TryParse(valueAttribute.Value, out var result) ? result : throw new InvalidDataException("Cannot load stats because value attribute is invalid"));
				}
			}
			return this;
		}

		public override XElement Save()
		{
			// A null return leaves the field out, unless it clears an inherited value or holds an
			// Id.
			if (!ShouldBeSaved())
			{
				return null;
			}
			XElement xElement = base.Save();
			// Guid.ToString writes the hyphenated 36-character form, which Guid.TryParse in Load
			// reads back.
			xElement.Add(new XAttribute(valueTag, Id?.ToString() ?? string.Empty));
			return xElement;
		}

		protected override void Clear()
		{
			base.Clear();
			Id = null;
		}

		protected override bool ShouldBeSaved()
		{
			if (!base.ShouldBeSaved())
			{
				return Id.HasValue;
			}
			return true;
		}

		public override bool TryParse(string stringValue)
		{
			// A failed or null parse returns false and leaves Id unchanged.
			if (Guid.TryParse(stringValue, out var result))
			{
				Id = result;
				return true;
			}
			return false;
		}
	}
}
