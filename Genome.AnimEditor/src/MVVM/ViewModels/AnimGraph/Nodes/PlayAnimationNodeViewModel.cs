/*
 * Links the PlayAnimationNode model type to a graph item view model through DataModelType; the
 * class adds no members, so all construction work is left to GraphItemViewModel.
 */
using DataModelType = GraphLibrary.MVVM.ViewModels.DataModelTypeAttribute;
namespace Genome.AnimEditor.MVVM.ViewModels.AnimGraph.Nodes
{
    [DataModelType(typeof(DataModel.AnimGraph.Nodes.PlayAnimationNode))]
    public sealed class PlayAnimationNodeViewModel : GraphLibrary.MVVM.ViewModels.GraphItems.GraphItemViewModel
    {
        public PlayAnimationNodeViewModel(GraphLibrary.MVVM.ViewModels.GraphViewModel graphViewModel,
            BelraLor.Graph.GraphItem graphItemModel) : base(graphViewModel, graphItemModel)
        {
        }
    }
}
