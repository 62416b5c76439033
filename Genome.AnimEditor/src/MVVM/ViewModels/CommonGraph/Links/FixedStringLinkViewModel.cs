/*
 * Link view model for the FixedStringLink model type, named in DataModelType; the constructor
 * takes only that link type and passes everything to LinkViewModel.
 */
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.Links;
using BelraLor.Graph;
namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Links
{
    [DataModelType(typeof(DataModel.CommonGraph.Links.FixedStringLink))]
    public sealed class FixedStringLinkViewModel : LinkViewModel
    {
        public FixedStringLinkViewModel(GraphViewModel owner, DataModel.CommonGraph.Links.FixedStringLink model)
            : base(owner, model)
        {
        }
    }
}
