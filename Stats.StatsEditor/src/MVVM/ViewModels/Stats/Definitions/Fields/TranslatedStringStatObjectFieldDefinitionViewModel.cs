/*
 * View model for translated string field definitions; the ModelType attribute lets the factory map
 * TranslatedStringStatObjectFieldDefinition models here, and all behaviour comes from the base
 * class.
 */
using Stats.StatsDataModel.Stats.Definitions;

namespace Stats.StatsEditor.MVVM.ViewModels.Stats.Definitions.Fields
{
	using StatsDataModel.Stats.Definitions.Fields;

	using BelraLor.Attributes;

	[ModelType(typeof(TranslatedStringStatObjectFieldDefinition))]
	public sealed class TranslatedStringStatObjectFieldDefinitionViewModel : StatObjectFieldDefinitionViewModel
	{
		public TranslatedStringStatObjectFieldDefinitionViewModel(StatObjectDefinitionViewModel owner, TranslatedStringStatObjectFieldDefinition model) : base(owner.Document, model) { }
	}
}
