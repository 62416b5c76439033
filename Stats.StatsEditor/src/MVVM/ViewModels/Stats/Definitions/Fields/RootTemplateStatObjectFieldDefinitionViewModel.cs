/*
 * View model for root template field definitions; the ModelType attribute registers it with the
 * factory and all behaviour comes from the base class.
 */
namespace Stats.StatsEditor.MVVM.ViewModels.Stats.Definitions.Fields
{
	using StatsDataModel.Stats.Definitions.Fields;

	using BelraLor.Attributes;


	[ModelType(typeof(RootTemplateStatObjectFieldDefinition))]
	public sealed class RootTemplateStatObjectFieldDefinitionViewModel: StatObjectFieldDefinitionViewModel
	{
		public RootTemplateStatObjectFieldDefinitionViewModel(StatObjectDefinitionViewModel owner, RootTemplateStatObjectFieldDefinition model) : base(owner.Document, model){ }
	}
}
