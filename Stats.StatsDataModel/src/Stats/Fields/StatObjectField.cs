/*
 * Serves as the base for typed stat object fields. It holds the name, color,
 * inherited-value-cleared flag and definition common to all of them, and maps them to a "field"
 * XML element. A subclass Load first calls this Load, which resets the field through the virtual
 * Clear and checks the common attributes, and then reads its own value attribute. A subclass Save
 * checks ShouldBeSaved, takes the element built here and appends its value.
 */
using System;
using System.IO;
using System.Xml.Linq;
using Stats.StatsDataModel.Stats.Definitions.Fields;

namespace Stats.StatsDataModel.Stats.Fields
{
	public abstract class StatObjectField
	{
		public static readonly string Tag = "field";

		public static readonly string NameTag = "name";

		public static readonly string DefinitionTypeTag = "type";

		private static readonly string IsInheritedValueClearedTag = "clear_inherited_value";

		protected static readonly string valueTag = "value";

		private static readonly string colorTag = "color";

		public static readonly string EmptyInheritedFieldValue = "EMPTY";

		public string Name { get; set; } = string.Empty;

		public string Color { get; set; }

		public StatObjectFieldContainer Owner { get; set; }

		public uint Index => StatObjectFieldDefinition.Index;

		public bool IsInheritedValueCleared { get; set; }

		public StatObjectFieldDefinition StatObjectFieldDefinition { get; }

		public abstract bool IsContentEmpty { get; }

		public abstract bool HasInhertitableValues { get; }

		public abstract string ValueAsString { get; }

		public virtual object SortValue => ValueAsString;

		public abstract string UnderlyingValueAsString { get; }

		protected StatObjectField(StatObjectFieldDefinition definition)
		{
			StatObjectFieldDefinition = definition;
		}

		/// <summary>
		/// Color and Owner are not copied, so a clone starts with both null until they are set.
		/// </summary>
		protected StatObjectField(StatObjectField field)
		{
			Name = field.Name;
			StatObjectFieldDefinition = field.StatObjectFieldDefinition;
			IsInheritedValueCleared = field.IsInheritedValueCleared;
		}

		public abstract StatObjectField Clone();

		public virtual StatObjectField Load(XElement item)
		{
			// Clear is virtual, so this also resets the subclass value before any attribute is
			// checked. It runs even when item is null, and the call then throws.
			Clear();
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}
			if (item.Name != Tag)
			{
				throw new InvalidDataException("Cannot load stats because item is invalid");
			}
			XAttribute nameAttribute = item.Attribute(NameTag);
			if (nameAttribute == null)
			{
				throw new InvalidDataException("Cannot load stats because name attribute is missing");
			}
			Name = nameAttribute.Value;
			XAttribute typeAttribute = item.Attribute(DefinitionTypeTag);
			if (typeAttribute == null)
			{
				throw new InvalidDataException("Cannot load stats because type attribute is missing");
			}
			// The type attribute must equal the runtime class name of this field's definition,
			// which is what Save writes.
			if (typeAttribute.Value != StatObjectFieldDefinition.GetType().Name)
			{
				throw new InvalidDataException("Cannot load stats because type attribute is invalid");
			}
			XAttribute clearedAttribute = item.Attribute(IsInheritedValueClearedTag);
			// A missing attribute means false, and text that is not a boolean makes bool.Parse
			// throw.
			IsInheritedValueCleared = clearedAttribute != null && bool.Parse(clearedAttribute.Value);
			Color = item.Attribute(colorTag)?.Value ?? string.Empty;
			return this;
		}

		public virtual XElement Save()
		{
			XElement xElement = new XElement(Tag, new object[2]
			{
				new XAttribute(NameTag, Name),
				new XAttribute(DefinitionTypeTag, StatObjectFieldDefinition.GetType().Name)
			});
			// The flag attribute is written only when it is true, which matches Load's default of
			// false when the attribute is absent.
			if (IsInheritedValueCleared)
			{
				xElement.Add(new XAttribute(IsInheritedValueClearedTag, IsInheritedValueCleared));
			}
			if (!string.IsNullOrWhiteSpace(Color))
			{
				xElement.Add(new XAttribute(colorTag, Color));
			}
			return xElement;
		}

		protected virtual void Clear()
		{
			Name = string.Empty;
		}

		public abstract bool TryParse(string stringValue);

		/// <summary>
		/// Subclasses extend this rule so that they are also saved when they hold a value.
		/// </summary>
		protected virtual bool ShouldBeSaved()
		{
			return IsInheritedValueCleared;
		}
	}
}
