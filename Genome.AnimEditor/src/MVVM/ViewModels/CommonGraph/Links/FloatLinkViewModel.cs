/*
 * Link view model tagged with the FloatLink model type; the constructor accepts only a FloatLink
 * and forwards it with the owning graph to LinkViewModel.
 */
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.Links;
using BelraLor.Graph;
namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Links
{
    [DataModelType(typeof(DataModel.CommonGraph.Links.FloatLink))]
    public sealed class FloatLinkViewModel : LinkViewModel
    {
        public FloatLinkViewModel(GraphViewModel owner, DataModel.CommonGraph.Links.FloatLink model)
            : base(owner, model)
        {
        }
    }
}
