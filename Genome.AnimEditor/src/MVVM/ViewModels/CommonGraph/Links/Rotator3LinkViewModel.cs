/*
 * Link view model for the Rotator3Link model type, named in DataModelType; the constructor takes
 * only a Rotator3Link and hands it to LinkViewModel.
 */
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.Links;
using BelraLor.Graph;
namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Links
{
    [DataModelType(typeof(DataModel.CommonGraph.Links.Rotator3Link))]
    public sealed class Rotator3LinkViewModel : LinkViewModel
    {
        public Rotator3LinkViewModel(GraphViewModel owner, DataModel.CommonGraph.Links.Rotator3Link model)
            : base(owner, model)
        {
        }
    }
}
