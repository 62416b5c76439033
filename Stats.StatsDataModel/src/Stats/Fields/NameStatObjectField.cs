/*
 * Holds the name of a stat object as a field. Unlike the other field types, it takes no part in
 * inheritance and always writes itself on Save. On Load it always requires a non-empty value
 * attribute, whether or not the inherited-value flag is set.
 */
using System.IO;
using System.Xml.Linq;
using Stats.StatsDataModel.Stats.Definitions.Fields;

namespace Stats.StatsDataModel.Stats.Fields
{
	public sealed class NameStatObjectField : StatObjectField
	{
		public string StatObjectName { get; set; } = string.Empty;

		public override bool IsContentEmpty
		{
			get
			{
				// Both the "##Empty##" marker and an empty string count as no name. A real name is
				// still reported as empty when the owner's owner is a sub-stat.
				if (!(StatObjectName == "##Empty##") && !string.IsNullOrEmpty(StatObjectName))
				{
					return Owner.Owner.IsSubStat;
				}
				return true;
			}
		}

		public override bool HasInhertitableValues => false;

		public override string ValueAsString
		{
			get
			{
				if (!IsContentEmpty)
				{
					return StatObjectName;
				}
				return string.Empty;
			}
		}

		public override string UnderlyingValueAsString => StatObjectName;

		public NameStatObjectField(NameStatObjectFieldDefinition definition)
			: base(definition)
		{
		}

		private NameStatObjectField(NameStatObjectField field)
			: base(field)
		{
			StatObjectName = field.StatObjectName;
		}

		public override StatObjectField Clone()
		{
			return new NameStatObjectField(this);
		}

		public override StatObjectField Load(XElement item)
		{
			base.Load(item);
			XAttribute valueAttribute = item.Attribute(valueTag);
			if (valueAttribute == null)
			{
				throw new InvalidDataException("Cannot load stats because value attribute is missing");
			}
			if (string.IsNullOrEmpty(valueAttribute.Value))
			{
				throw new InvalidDataException("Cannot load stats because value attribute is empty");
			}
			StatObjectName = valueAttribute.Value;
			return this;
		}

		public override XElement Save()
		{
			XElement xElement = base.Save();
			xElement.Add(new XAttribute(valueTag, StatObjectName));
			return xElement;
		}

		protected override void Clear()
		{
			base.Clear();
			StatObjectName = string.Empty;
		}

		public override bool TryParse(string stringValue)
		{
			// Any string is accepted, including empty text, which IsContentEmpty then treats as no
			// name.
			StatObjectName = stringValue;
			return true;
		}
	}
}
