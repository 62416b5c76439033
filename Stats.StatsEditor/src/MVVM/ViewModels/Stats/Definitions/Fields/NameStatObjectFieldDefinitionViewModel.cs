/*
 * View model for name field definitions; the ModelType attribute registers it with the factory and
 * all behaviour comes from the base class.
 */
namespace Stats.StatsEditor.MVVM.ViewModels.Stats.Definitions.Fields
{
	using StatsDataModel.Stats.Definitions.Fields;

	using BelraLor.Attributes;


	[ModelType(typeof(NameStatObjectFieldDefinition))]
	public sealed class NameStatObjectFieldDefinitionViewModel: StatObjectFieldDefinitionViewModel
	{
		public NameStatObjectFieldDefinitionViewModel(StatObjectDefinitionViewModel owner, NameStatObjectFieldDefinition model) : base(owner.Document, model){ }
	}
}
