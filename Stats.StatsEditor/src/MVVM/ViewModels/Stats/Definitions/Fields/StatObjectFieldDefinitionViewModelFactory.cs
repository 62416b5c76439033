/*
 * Maps each field-definition model type to its view model type and builds view models from models.
 * The static constructor scans the assembly once by reflection to fill the map. Create picks the
 * view model type by the model's runtime type and calls its (owner, model) constructor through
 * Activator.
 */
using Stats.StatsDataModel.Stats.Definitions;

namespace Stats.StatsEditor.MVVM.ViewModels.Stats.Definitions.Fields
{
	using BelraLor.Attributes;

	using System;
	using System.Linq;
	using System.Reflection;
	using System.Collections.Generic;

	using StatsDataModel.Stats.Definitions.Fields;

	public sealed class StatObjectFieldDefinitionViewModelFactory
	{
		/// <summary>
		/// Key is the model type named in a ModelType attribute, value the view model type that
		/// carries it.
		/// </summary>
		private static readonly Dictionary<Type, Type> statsViewModelTypes;

		static StatObjectFieldDefinitionViewModelFactory()
		{
			statsViewModelTypes = new Dictionary<Type, Type>();
			// Only types in this assembly that derive, at any depth, from
			// StatObjectFieldDefinitionViewModel and carry ModelType are registered. Two view
			// models naming the same model type make Add throw, which inside a static constructor
			// surfaces as a TypeInitializationException.
			foreach (Type type in Assembly.GetExecutingAssembly().GetTypes().Where(type => type.IsSubclassOf(typeof(StatObjectFieldDefinitionViewModel))))
			{
				if (type.GetCustomAttributes(typeof(ModelTypeAttribute), false).Any())
				{
                    Type modelType = ((ModelTypeAttribute) type.GetCustomAttributes(typeof(ModelTypeAttribute), false).First()).ModelType;
                    statsViewModelTypes.Add(modelType, type);
				}
			}
		}

		public static StatObjectFieldDefinitionViewModel Create(StatObjectDefinitionViewModel owner, StatObjectFieldDefinition StatObjectField)
		{
			// Lookup is by exact runtime type, so a model subclass with no entry of its own throws
			// KeyNotFoundException. Each registered view model needs a constructor accepting
			// (owner, model) for the model's runtime type.
			return (StatObjectFieldDefinitionViewModel)Activator.CreateInstance(statsViewModelTypes[StatObjectField.GetType()], owner, StatObjectField);
		}
	}
}
