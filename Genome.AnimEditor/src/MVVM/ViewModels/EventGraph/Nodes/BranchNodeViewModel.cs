/*
 * Graph item view model for BranchNode models, paired with that type through the DataModelType
 * attribute. It adds no members, so all of its behaviour comes from GraphItemViewModel.
 */
namespace Genome.AnimEditor.MVVM.ViewModels.EventGraph.Nodes
{
    using GraphLibrary.MVVM.ViewModels;
    using GraphLibrary.MVVM.ViewModels.GraphItems;

    using BelraLor.Graph;

    [DataModelType(typeof(DataModel.EventGraph.Nodes.BranchNode))]
    public sealed class BranchNodeViewModel : GraphItemViewModel
    {
        public BranchNodeViewModel(GraphViewModel graphViewModel, GraphItem graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }
}
