/*
 * Link view model tagged with the IntegerLink model type; its constructor takes the general Link
 * type rather than IntegerLink and forwards it to LinkViewModel.
 */
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.Links;
using BelraLor.Graph;
namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Links
{
    [DataModelType(typeof(DataModel.CommonGraph.Links.IntegerLink))]
    public sealed class IntegerLinkViewModel : LinkViewModel
    {
        public IntegerLinkViewModel(GraphViewModel owner, Link model)
            : base(owner, model)
        {
        }
    }
}
