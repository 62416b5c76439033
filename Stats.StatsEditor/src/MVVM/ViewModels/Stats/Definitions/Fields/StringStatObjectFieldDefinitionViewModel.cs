/*
 * View model for string field definitions; the ModelType attribute registers it with the factory
 * and all behaviour comes from the base class.
 */
namespace Stats.StatsEditor.MVVM.ViewModels.Stats.Definitions.Fields
{
	using StatsDataModel.Stats.Definitions.Fields;

	using BelraLor.Attributes;

	[ModelType(typeof(StringStatObjectFieldDefinition))]
	public sealed class StringStatObjectFieldDefinitionViewModel : StatObjectFieldDefinitionViewModel
	{
		public StringStatObjectFieldDefinitionViewModel(StatObjectDefinitionViewModel owner, StringStatObjectFieldDefinition model) : base(owner.Document, model) { }
	}
}
