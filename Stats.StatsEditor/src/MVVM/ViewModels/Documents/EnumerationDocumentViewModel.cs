/*
 * Document panel for an enumeration document: the base class handles name, save and close, and an
 * EnumerationViewModel over the same document holds its content.
 */
using Stats.StatsEditor.Documents;

using Stats.StatsEditor.MVVM.ViewModels.Stats.Enumerations;

namespace Stats.StatsEditor.MVVM.ViewModels.Documents
{
	internal class EnumerationDocumentViewModel : BaseStatsDocumentViewModel
	{
		public EnumerationViewModel EnumerationViewModel { get; }
		public EnumerationDocumentViewModel(EnumerationDocument document): base(document)
		{
			EnumerationViewModel = new EnumerationViewModel(document);
		}
	}
}
