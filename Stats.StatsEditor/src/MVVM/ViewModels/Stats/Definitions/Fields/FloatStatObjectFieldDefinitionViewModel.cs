/*
 * View model for float field definitions; the ModelType attribute registers it with the factory
 * and all behaviour comes from the base class.
 */
namespace Stats.StatsEditor.MVVM.ViewModels.Stats.Definitions.Fields
{
	using StatsDataModel.Stats.Definitions.Fields;

	using BelraLor.Attributes;

	[ModelType(typeof(FloatStatObjectFieldDefinition))]
	public sealed class FloatStatObjectFieldDefinitionViewModel : StatObjectFieldDefinitionViewModel
	{
		public FloatStatObjectFieldDefinitionViewModel(StatObjectDefinitionViewModel owner, StatObjectFieldDefinition model) : base(owner.Document, model) { }
	}
}
