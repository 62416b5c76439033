/*
 * Maps each field model type to the compiler class that handles it, for one compiler family T. The
 * static constructor builds this table once per T by scanning this assembly for subclasses of T
 * that carry a ModelType attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BelraLor.Attributes;
using Stats.StatsDataModel.Stats.Fields;

namespace Stats.StatsCompiler.Field
{
	public sealed class StatObjectFieldCompilerFactory<T>
	{
		private static Dictionary<Type, Type> statObjectfieldCompilerTypes;

		static StatObjectFieldCompilerFactory()
		{
			statObjectfieldCompilerTypes = new Dictionary<Type, Type>();
			var assembly = Assembly.GetExecutingAssembly();
			// Only subclasses of T in the executing assembly are considered. Classes without the
			// attribute are skipped further down.
			var types = assembly.GetTypes().Where(type => type.IsSubclassOf(typeof(T)));

			foreach (var type in types)
			{
				var attributes =
					type.GetCustomAttributes(typeof(ModelTypeAttribute), false);

				if (!attributes.Any())
					continue;

				var typeWhichIsCompiled =
					((ModelTypeAttribute)(attributes.First())).ModelType;

				// Add throws if two subclasses of T name the same model type. That makes the
				// static constructor fail, and the factory for that T cannot be used.
				statObjectfieldCompilerTypes.Add(typeWhichIsCompiled, type);

			}
		}

		public static T Create(StatObjectField statObjectField)
		{
			// The lookup uses the exact runtime type of the field, so a type with no registered
			// compiler throws KeyNotFoundException. The compiler is then built through a
			// constructor that accepts the field.
			var test = statObjectfieldCompilerTypes[statObjectField.GetType()];
			return (T)Activator.CreateInstance(test, statObjectField);
		}
	}
}
