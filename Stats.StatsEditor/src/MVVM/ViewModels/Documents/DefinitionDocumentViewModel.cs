/*
 * Document panel for a stats definition document: the base class handles name, save and close, and
 * a DefinitionViewModel built over the same document holds the definition content.
 */
using BelraLor.Commands;
using Stats.StatsEditor.Documents;

namespace Stats.StatsEditor.MVVM.ViewModels.Documents
{
	using MVVM.ViewModels.Stats;

	public class DefinitionDocumentViewModel: BaseStatsDocumentViewModel
	{
		public DefinitionViewModel DefinitionViewModel {get;}

		#region Constructor(s)

		public DefinitionDocumentViewModel(StatsDefinitionDocument document): base(document)
		{
			DefinitionViewModel = new DefinitionViewModel(document);
		}

		#endregion
	}
}
