/*
 * Link view model for the StringLink model type, named in DataModelType; the constructor accepts
 * only a StringLink and passes it to LinkViewModel.
 */
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.Links;
using BelraLor.Graph;
namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Links
{
    [DataModelType(typeof(DataModel.CommonGraph.Links.StringLink))]
    public sealed class StringLinkViewModel : LinkViewModel
    {
        public StringLinkViewModel(GraphViewModel owner, DataModel.CommonGraph.Links.StringLink model)
            : base(owner, model)
        {
        }
    }
}
