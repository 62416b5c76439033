/*
 * Base for item view models that contain other items and can collect the fields matching given
 * search parameters into a search result.
 */
using EoCPlugin.JournalDataModel;
using Journal.JournalEditor.MVVM.ViewModels.Types;

namespace Journal.JournalEditor.MVVM.ViewModels.Journal
{
    public abstract class AbstractContainerItemViewModel : AbstractItemViewModel
    {
        public abstract void SearchFields(JournalFieldSearchParameters searchParameters, JournalFieldSearchResult searchResult);

        public AbstractContainerItemViewModel(JournalAbstractItem model) : base(model)
        {
        }
    }
}
