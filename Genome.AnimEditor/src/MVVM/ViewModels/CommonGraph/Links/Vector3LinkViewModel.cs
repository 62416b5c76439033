/*
 * Link view model tagged with the Vector3Link model type; the constructor takes only a Vector3Link
 * and forwards it with the owning graph to LinkViewModel.
 */
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.Links;
using BelraLor.Graph;
namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Links
{
    [DataModelType(typeof(DataModel.CommonGraph.Links.Vector3Link))]
    public sealed class Vector3LinkViewModel : LinkViewModel
    {
        public Vector3LinkViewModel(GraphViewModel owner, DataModel.CommonGraph.Links.Vector3Link model)
            : base(owner, model)
        {
        }
    }
}
