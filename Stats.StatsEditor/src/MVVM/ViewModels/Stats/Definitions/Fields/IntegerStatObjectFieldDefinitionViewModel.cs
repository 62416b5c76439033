/*
 * View model for integer field definitions; the ModelType attribute registers it with the factory
 * and all behaviour comes from the base class.
 */
namespace Stats.StatsEditor.MVVM.ViewModels.Stats.Definitions.Fields
{
	using StatsDataModel.Stats.Definitions.Fields;

	using BelraLor.Attributes;

	[ModelType(typeof(IntegerStatObjectFieldDefinition))]
	public sealed class IntegerStatObjectFieldDefinitionViewModel : StatObjectFieldDefinitionViewModel
	{
		public IntegerStatObjectFieldDefinitionViewModel(StatObjectDefinitionViewModel owner, IntegerStatObjectFieldDefinition model) : base(owner.Document, model) { }
	}
}
