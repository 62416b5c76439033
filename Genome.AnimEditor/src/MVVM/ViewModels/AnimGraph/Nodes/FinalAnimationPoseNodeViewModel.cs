/*
 * Pairs the FinalAnimationPoseNode data model with a graph item view model through the
 * DataModelType attribute; the constructor adds no state and forwards both arguments to
 * GraphItemViewModel.
 */
using DataModelType = GraphLibrary.MVVM.ViewModels.DataModelTypeAttribute;
namespace Genome.AnimEditor.MVVM.ViewModels.AnimGraph.Nodes
{
    [DataModelType(typeof(DataModel.AnimGraph.Nodes.FinalAnimationPoseNode))]
    public sealed class FinalAnimationPoseNodeViewModel : GraphLibrary.MVVM.ViewModels.GraphItems.GraphItemViewModel
    {
        public FinalAnimationPoseNodeViewModel(GraphLibrary.MVVM.ViewModels.GraphViewModel graphViewModel,
            BelraLor.Graph.GraphItem graphItemModel) : base(graphViewModel, graphItemModel)
        {
        }
    }
}
