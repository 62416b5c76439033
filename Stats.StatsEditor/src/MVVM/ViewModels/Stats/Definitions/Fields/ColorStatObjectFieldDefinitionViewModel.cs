/*
 * View model for color field definitions. Its constructor takes any field definition, hands it to
 * the base with the owner's document, and adds nothing else.
 */
using BelraLor.Attributes;
using Stats.StatsDataModel.Stats.Definitions.Fields;

namespace Stats.StatsEditor.MVVM.ViewModels.Stats.Definitions.Fields {
	[ModelType(typeof(ColorStatObjectFieldDefinition))]
	public sealed class ColorStatObjectFieldDefinitionViewModel : StatObjectFieldDefinitionViewModel {
		public ColorStatObjectFieldDefinitionViewModel(StatObjectDefinitionViewModel owner, StatObjectFieldDefinition model) : base(owner.Document, model) {
		}
	}
}
