/*
 * Link view model tagged with the BooleanLink model type; its constructor accepts only a
 * BooleanLink and forwards it, with the owning graph, to LinkViewModel.
 */
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.Links;
using BelraLor.Graph;
namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Links
{
    [DataModelType(typeof(DataModel.CommonGraph.Links.BooleanLink))]
    public sealed class BooleanLinkViewModel : LinkViewModel
    {
        public BooleanLinkViewModel(GraphViewModel owner, DataModel.CommonGraph.Links.BooleanLink model)
            : base(owner, model)
        {
        }
    }
}
