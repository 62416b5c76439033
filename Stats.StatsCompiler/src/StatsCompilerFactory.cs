/*
 * Finds StatsCompilerBase subclasses in this assembly by reflection once and keys each by the name
 * in its first ExportTypeName attribute. Create builds the subclass that matches the definition's
 * export type, and falls back to StatsCompiler when none matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Stats.StatsCompiler.Attributes;
using Stats.StatsDataModel.Stats;

namespace Stats.StatsCompiler
{
	public class StatsCompilerFactory
	{
		private static readonly Dictionary<string, Type> StatCompilerTypes;

		static StatsCompilerFactory()
		{
			StatCompilerTypes = new Dictionary<string, Type>();

			var statesCompilerTypes = Assembly.GetExecutingAssembly()
											  .GetTypes()
											  .Where(type => type.IsSubclassOf(typeof(StatsCompilerBase)));

			foreach(var type in statesCompilerTypes)
			{
				var exportTypeNameAttributes = type.GetCustomAttributes(typeof(ExportTypeNameAttribute), false);

				if (exportTypeNameAttributes.Any())
				{
					var exportTypeName = ((ExportTypeNameAttribute) exportTypeNameAttributes.First()).ExportTypeName;
					// Dictionary.Add throws on a duplicate name, which would make the static
					// constructor fail, so export names must be unique.
					StatCompilerTypes.Add(exportTypeName, type);
				}
			}
		}

		public static StatsCompilerBase Create(StatsDataModel.Stats.Stats stats)
		{
			Type statObjectCompilerType = null;

			if(StatCompilerTypes.TryGetValue(stats.StatObjectDefinition.ExportType, out statObjectCompilerType))
			{
				// The matched type needs a public constructor that takes a single Stats argument.
				return (StatsCompilerBase) Activator.CreateInstance(statObjectCompilerType, new object[] { stats });
			}

			return new StatsCompiler(stats);
		}
	}
}
