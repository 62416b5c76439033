using System;
using System.IO;
using System.Xml.Linq;
using Stats.StatsDataModel.Localization;
using Stats.StatsDataModel.Stats.Definitions.Fields;

namespace Stats.StatsDataModel.Stats.Fields
{
	/// <summary>
	/// A localized text: Key is the handle of the string in the definition's translated string
	/// table and Value its text. Both are kept in the stats file; when the project's table holds
	/// the key, its text wins on load.
	/// </summary>
	public sealed class TranslatedStringStatObjectField : StatObjectField
	{
		private static readonly string keyTag = "key";

		private string value = string.Empty;

		public string Key { get; set; } = string.Empty;

		/// <summary>
		/// Setting a text on a field without key gives it a new key.
		/// </summary>
		public string Value
		{
			get { return value; }
			set
			{
				this.value = value;
				if (!string.IsNullOrEmpty(value) && string.IsNullOrEmpty(Key))
				{
					Key = Guid.NewGuid().ToString();
				}
			}
		}

		public override bool IsContentEmpty => string.IsNullOrEmpty(Value);

		public override bool HasInhertitableValues => true;

		public override string ValueAsString => Value ?? string.Empty;

		public override string UnderlyingValueAsString => Value ?? string.Empty;

		public TranslatedStringStatObjectField(TranslatedStringStatObjectFieldDefinition definition)
			: base(definition)
		{
		}

		private TranslatedStringStatObjectField(TranslatedStringStatObjectField field)
			: base(field)
		{
			Key = field.Key;
			value = field.Value;
		}

		public override StatObjectField Clone()
		{
			return new TranslatedStringStatObjectField(this);
		}

		public override StatObjectField Load(XElement item)
		{
			base.Load(item);
			if (!IsInheritedValueCleared)
			{
				XAttribute keyAttribute = item.Attribute(keyTag);
				XAttribute valueAttribute = item.Attribute(valueTag);
				if (keyAttribute == null || valueAttribute == null)
				{
					throw new InvalidDataException("Cannot load stats because key or value attribute is missing");
				}
				Key = keyAttribute.Value;
				value = valueAttribute.Value;

				// Field -> stat object -> stat objects -> stats -> stats container -> project.
				var project = Owner?.Owner?.Owner?.Owner?.Owner?.Owner;
				TranslatedStringTable table;
				DortaLor.MTranslatedString translatedString;
				if (project != null && !string.IsNullOrEmpty(Key)
					&& project.TranslatedStringTableContainer.TryGetTable((TranslatedStringStatObjectFieldDefinition)StatObjectFieldDefinition, out table)
					&& table.InnerTable.TryGetValue(Key, out translatedString))
				{
					value = translatedString.Content;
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
			xElement.Add(new XAttribute(keyTag, Key ?? string.Empty), new XAttribute(valueTag, Value ?? string.Empty));
			return xElement;
		}

		protected override void Clear()
		{
			base.Clear();
			Key = string.Empty;
			value = string.Empty;
		}

		protected override bool ShouldBeSaved()
		{
			return base.ShouldBeSaved() || !string.IsNullOrEmpty(Value);
		}

		public override bool TryParse(string stringValue)
		{
			Value = stringValue;
			return true;
		}
	}
}
