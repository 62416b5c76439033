/*
 * Holds a field whose value is an ordered list of items from the enumeration that its definition
 * names. Text input is matched against item values split on Separator. XML stores the item
 * indices, joined by the same separator, together with the enumeration's name, and Load checks
 * that name before rebuilding the list. Base Load runs first and clears the field, and the value
 * attribute is read only when the inherited value has not been cleared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Stats.StatsDataModel.Stats.Definitions.Fields;
using Stats.StatsDataModel.Stats.Types.Enumeration;

namespace Stats.StatsDataModel.Stats.Fields
{
	public sealed class EnumerationListStatObjectField : StatObjectField
	{
		private static readonly string enumerationTypeNameTag = "enumeration_type_name";

		/// <summary>
		/// This is public and not readonly, so changing it affects parsing, display text and the
		/// saved index list of every instance at once.
		/// </summary>
		public static char Separator = ';';

		public Enumeration Enumeration => ((EnumerationListStatObjectFieldDefinition)StatObjectFieldDefinition).Enumeration;

		public List<EnumerationItem> Items { get; set; } = new List<EnumerationItem>();

		public override bool IsContentEmpty => !Items.Any();

		public override bool HasInhertitableValues => true;

		public override string ValueAsString => GetItemsString();

		public override string UnderlyingValueAsString => GetItemsString();

		private EnumerationListStatObjectField(EnumerationListStatObjectField field)
			: base(field)
		{
			// Builds a new list so a clone can add or remove items without touching the source
			// field, while the item objects themselves stay shared.
			Items = field.Items.ToList();
		}

		public EnumerationListStatObjectField(EnumerationListStatObjectFieldDefinition definition)
			: base(definition)
		{
		}

		public override StatObjectField Clone()
		{
			return new EnumerationListStatObjectField(this);
		}

		public override bool TryParse(string stringValue)
		{
			// Example: "A; ;B" splits into "A", " " and "B". The blank piece is dropped, and the
			// others are trimmed and looked up by value, with no match yielding null. An empty or
			// all-blank string gives no items, succeeds and clears the list. The query is lazy and
			// runs again inside AddRange.
			IEnumerable<EnumerationItem> parsedItems = stringValue.Split(new char[1] { Separator }).Where((string item) => !string.IsNullOrWhiteSpace(item)).Select(delegate(string value)
			{
				return Enumeration.Items.Items.FirstOrDefault((EnumerationItem item) => item.Value == value.Trim());
			});
			// A single unknown value rejects the whole input and leaves the current list
			// untouched.
			if (parsedItems.Any((EnumerationItem item) => item == null))
			{
				return false;
			}
			Items.Clear();
			Items.AddRange(parsedItems);
			return true;
		}

		public override XElement Save()
		{
			if (!ShouldBeSaved())
			{
				return null;
			}
			XElement xElement = base.Save();
			// Writes indices, not display values, so items with indices 0 and 2 become "0;2".
			xElement.Add(new XAttribute(valueTag, string.Join(Separator.ToString(), Items.Select((EnumerationItem enumItem) => enumItem.Index))), new XAttribute(enumerationTypeNameTag, Enumeration.Name));
			return xElement;
		}

		public override StatObjectField Load(XElement item)
		{
			Items.Clear();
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
				XAttribute value = item.Attribute(valueTag);
				if (value == null)
				{
					throw new InvalidDataException("Cannot load stats because value attribute is missing");
				}
				value.Value.Split(new char[1] { Separator }).ToList().ForEach(delegate(string indexStr)
				{
					if (!int.TryParse(indexStr, out var result))
					{
						throw new InvalidDataException("Cannot load stats because enumeration index is invalid");
					}
					// Each number is used as a position in the enumeration's item list. Loading
					// what Save wrote gives back the same items only while each item's Index
					// equals its position.
					if (result < 0 || result > Enumeration.Items.Items.Count - 1)
					{
						throw new InvalidDataException("Cannot load stats because enumeration index is out of range");
					}
					Items.Add(Enumeration.Items.Items[result]);
				});
			}
			return this;
		}

		protected override void Clear()
		{
			base.Clear();
			Items.Clear();
		}

		protected override bool ShouldBeSaved()
		{
			if (!base.ShouldBeSaved())
			{
				// The field is saved when the inherited value was cleared or when the list holds
				// at least one item.
				return Items.Any();
			}
			return true;
		}

		private string GetItemsString()
		{
			return string.Join(Separator.ToString(), Items.Select((EnumerationItem item) => item.Value));
		}
	}
}
