/*
 * Writes each enumeration with a name as a text block: a valuelist line with its name, one value
 * line per item, then a blank line. EnumerationCompiler walks the container and hands each item to
 * EnumerationItemCompiler, which writes to the caller's StreamWriter.
 */
using System;
using System.IO;
using System.Linq;
using Stats.StatsDataModel.Stats.Types.Enumeration;

namespace Stats.StatsCompiler.Enumeration
{
	public class EnumerationCompiler
	{
		private readonly EnumerationModel m_EnumerationModel;
		private const string m_Tag = "valuelist";

		public EnumerationCompiler(EnumerationModel enumerationModel)
		{
			if(enumerationModel == null)
				throw new ArgumentNullException("enumerationModel");

			m_EnumerationModel = enumerationModel;
		}

		public void Compile(StreamWriter streamWriter)
		{
			// Enumerations whose Name is null, empty or whitespace are skipped, so they produce
			// neither a header nor items.
			var enumerations = m_EnumerationModel.Container.Enumerations.Values.Where(
				enumeration => !string.IsNullOrWhiteSpace(enumeration.Name)).ToList();

			foreach (var enumeration in enumerations)
			{
				streamWriter.WriteLine(string.Format("{0} \"{1}\"", m_Tag, enumeration.Name));

				// Sorting by Index makes output order independent of storage order; items with
				// Index 2 "B" and Index 1 "A" come out as value "A" then value "B".
				var items = enumeration.Items.Items.OrderBy(item => item.Index).ToList();

				foreach (var item in items)
				{
					var itemCompiler = new EnumerationItemCompiler(item);
					itemCompiler.Compile(streamWriter);
				}

				streamWriter.WriteLine();
			}
		}
	}

	class EnumerationItemCompiler
	{
		private readonly EnumerationItem m_EnumerationItem;
		private const string m_Tag = "value";

		public EnumerationItemCompiler(EnumerationItem enumerationItem)
		{
			if(enumerationItem == null)
				throw new ArgumentNullException("enumerationItem");

			m_EnumerationItem = enumerationItem;
		}

		public void Compile(StreamWriter streamWriter)
		{
			streamWriter.WriteLine(string.Format("{0} \"{1}\"", m_Tag, m_EnumerationItem.Value));
		}

	}
}
