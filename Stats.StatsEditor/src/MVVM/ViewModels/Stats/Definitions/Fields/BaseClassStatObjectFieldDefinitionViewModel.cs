/*
 * View model for base-class field definitions. It is built from an owning definition view model,
 * passes that owner's document and the model to the shared base, and adds no members.
 */
using BelraLor.Attributes;
using Stats.StatsDataModel.Stats.Definitions.Fields;
using Stats.StatsEditor.Documents;

namespace Stats.StatsEditor.MVVM.ViewModels.Stats.Definitions.Fields {
	[ModelType(typeof(BaseClassStatObjectFieldDefinition))]
	public sealed class BaseClassStatObjectFieldDefinitionViewModel : StatObjectFieldDefinitionViewModel {
		public BaseClassStatObjectFieldDefinitionViewModel(StatObjectDefinitionViewModel owner, BaseClassStatObjectFieldDefinition model) : base(owner.Document, model) {
		}
	}
}
