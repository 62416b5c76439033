/*
 * Maps each stat field model type to the compiler class that renders it, then builds compilers on
 * demand. The static constructor scans this assembly once, and Create constructs the mapped class
 * with the field as its only argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BelraLor.Attributes;

namespace Stats.Stats2ExcelCompiler.Field
{
	public static class StatObjectFieldToExcelCompilerFactory
	{
		private static Dictionary<Type, Type> statObjectfieldCompilerTypes;

		static StatObjectFieldToExcelCompilerFactory()
		{
			statObjectfieldCompilerTypes = new Dictionary<Type, Type>();

			Assembly
				.GetExecutingAssembly()
				.GetTypes()
				.Where(type => type.IsSubclassOf(typeof(StatObjectFieldToExcelCompiler)))
				.ToList()
				.ForEach(type =>
				{
					// Only the first ModelTypeAttribute counts; subclasses without one are left
					// out of the map.
					var customAttributes = type.GetCustomAttributes(typeof(ModelTypeAttribute), false);
					if (customAttributes.Any())
					{
						var modelType = ((ModelTypeAttribute) customAttributes.First()).ModelType;
						// Add throws if two compilers claim the same model type, which makes type
						// initialization fail.
						statObjectfieldCompilerTypes.Add(modelType, type);
					}
				});
		}

		public static StatObjectFieldToExcelCompiler Create(StatsDataModel.Stats.Fields.StatObjectField statObjectField)
		{
			// The lookup uses the exact runtime type, so a field type with no entry makes the
			// indexer throw KeyNotFoundException.
			return (StatObjectFieldToExcelCompiler)Activator.CreateInstance(statObjectfieldCompilerTypes[statObjectField.GetType()], statObjectField);
		}
	}
}
