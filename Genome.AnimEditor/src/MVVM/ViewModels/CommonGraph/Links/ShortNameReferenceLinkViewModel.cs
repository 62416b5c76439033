/*
 * Link view model tagged with the ShortNameReferenceLink model type; the constructor accepts only
 * that link type and forwards it, together with the owning graph, to LinkViewModel unchanged.
 */
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.Links;
using BelraLor.Graph;
namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Links
{
    [DataModelType(typeof(DataModel.CommonGraph.Links.ShortNameReferenceLink))]
    public sealed class ShortNameReferenceLinkViewModel : LinkViewModel
    {
        public ShortNameReferenceLinkViewModel(GraphViewModel owner,
            DataModel.CommonGraph.Links.ShortNameReferenceLink model)
            : base(owner, model)
        {
        }
    }
}
