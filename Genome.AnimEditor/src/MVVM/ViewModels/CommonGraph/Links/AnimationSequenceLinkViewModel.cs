/*
 * Link view model for the AnimationSequenceLink model type; the typed constructor parameter
 * restricts it to that link, and the owning graph and model go to LinkViewModel unchanged.
 */
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.Links;
using BelraLor.Graph;
namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Links
{
    [DataModelType(typeof(DataModel.CommonGraph.Links.AnimationSequenceLink))]
    public sealed class AnimationSequenceLinkViewModel : LinkViewModel
    {
        public AnimationSequenceLinkViewModel(GraphViewModel owner,
            DataModel.CommonGraph.Links.AnimationSequenceLink model)
            : base(owner, model)
        {
        }
    }
}
