/*
 * Graph item view model tagged with the BooleanEqNode model type; it declares no members of its
 * own, so its behaviour is entirely that of GraphItemViewModel.
 */
using GraphLibrary.MVVM.ViewModels;
namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Nodes.Math.Boolean
{
    [DataModelType(typeof(DataModel.CommonGraph.Nodes.Math.Boolean.BooleanEqNode))]
    public sealed class BooleanEqNodeViewModel : GraphLibrary.MVVM.ViewModels.GraphItems.GraphItemViewModel
    {
        public BooleanEqNodeViewModel(GraphViewModel graphViewModel, BelraLor.Graph.GraphItem graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }
}
