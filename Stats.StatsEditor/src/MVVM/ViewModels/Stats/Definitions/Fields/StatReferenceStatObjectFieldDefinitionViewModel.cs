/*
 * View model for stat reference field definitions; the ModelType attribute registers it with the
 * factory and all behaviour comes from the base class.
 */
using Stats.StatsDataModel.Stats.Definitions.Fields;

using BelraLor.Attributes;

namespace Stats.StatsEditor.MVVM.ViewModels.Stats.Definitions.Fields
{
	[ModelType(typeof(StatReferenceStatObjectFieldDefinition))]
	public sealed class StatReferenceStatObjectFieldDefinitionViewModel : StatObjectFieldDefinitionViewModel
	{
		public StatReferenceStatObjectFieldDefinitionViewModel(StatObjectDefinitionViewModel owner, StatObjectFieldDefinition model) : base(owner.Document, model) { }
	}
}
