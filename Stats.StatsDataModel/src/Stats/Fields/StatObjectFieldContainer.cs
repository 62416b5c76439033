using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Stats.StatsDataModel.Stats.Object;

namespace Stats.StatsDataModel.Stats.Fields
{
	/// <summary>
	/// The fields of one stat object, keyed by field name (the name of their definition).
	/// </summary>
	public sealed class StatObjectFieldContainer
	{
		public static readonly string Tag = "fields";

		public StatObject Owner { get; set; }

		public Dictionary<string, StatObjectField> Items { get; } = new Dictionary<string, StatObjectField>();

		/// <summary>
		/// The fields shown and compiled: those whose definition is not internal.
		/// </summary>
		public IEnumerable<StatObjectField> NonInternalItems => Items.Values.Where(field => !field.StatObjectFieldDefinition.IsInternal);

		/// <summary>
		/// Creates one field per definition of the owner, then loads the saved ones. Fields are
		/// saved only with content, so the others stay empty; saved fields whose definition no
		/// longer exists are dropped.
		/// </summary>
		public StatObjectFieldContainer Load(XElement item)
		{
			if (item == null) throw new ArgumentNullException(nameof(item));
			if (item.Name != Tag) throw new InvalidDataException("Cannot load stats because item is invalid");

			Items.Clear();
			foreach (var definition in Owner.Definition.Container.Items.Values)
			{
				var field = definition.Create(this);
				field.Name = definition.Name;
				Items.Add(field.Name, field);
			}

			foreach (var element in item.Elements(StatObjectField.Tag))
			{
				var name = element.Attribute(StatObjectField.NameTag)?.Value;
				if (name == null)
				{
					throw new InvalidDataException("Cannot load stats because name attribute is missing");
				}
				StatObjectField field;
				if (Items.TryGetValue(name, out field))
				{
					field.Load(element);
				}
			}
			return this;
		}

		public XElement Save()
		{
			// Fields without content return null and are left out.
			return new XElement(Tag, Items.Values.OrderBy(field => field.Index).Select(field => field.Save()));
		}
	}
}
