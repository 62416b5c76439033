/*
 * Document panel for a stats document, adding a StatsViewModel over the same document to the base
 * class's name, save and close handling.
 */
using Stats.StatsEditor.Documents;

using Stats.StatsEditor.MVVM.ViewModels.Stats;

namespace Stats.StatsEditor.MVVM.ViewModels.Documents
{
	public sealed class StatsDocumentViewModel : BaseStatsDocumentViewModel
	{
		public StatsViewModel StatsViewModel { get; }

		public StatsDocumentViewModel(StatsDocument document)
		: base(document)
		{
			StatsViewModel = new StatsViewModel(document);
		}
	}
}
