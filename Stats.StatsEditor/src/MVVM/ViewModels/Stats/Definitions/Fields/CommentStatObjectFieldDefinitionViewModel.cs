/*
 * View model for comment field definitions; the ModelType attribute lets the factory map
 * CommentStatObjectFieldDefinition models here, and all behaviour comes from the base class over
 * the owner's document.
 */
using Stats.StatsDataModel.Stats.Definitions;

namespace Stats.StatsEditor.MVVM.ViewModels.Stats.Definitions.Fields
{
	using StatsDataModel.Stats.Definitions.Fields;

	using BelraLor.Attributes;

	[ModelType(typeof(CommentStatObjectFieldDefinition))]
	public class CommentStatObjectFieldDefinitionViewModel : StatObjectFieldDefinitionViewModel
	{
		public CommentStatObjectFieldDefinitionViewModel(StatObjectDefinitionViewModel owner, StatObjectFieldDefinition model) : base(owner.Document, model) { }
	}
}
