/*
 * View model tagged with the StateMachineNode data model type; unlike the sealed node view models
 * beside it, this class can be subclassed, and construction stays in the base.
 */
using DataModelType = GraphLibrary.MVVM.ViewModels.DataModelTypeAttribute;
namespace Genome.AnimEditor.MVVM.ViewModels.AnimGraph.Nodes
{
    [DataModelType(typeof(DataModel.AnimGraph.Nodes.StateMachineNode))]
    public class StateMachineNodeViewModel : GraphLibrary.MVVM.ViewModels.GraphItems.GraphItemViewModel
    {
        public StateMachineNodeViewModel(GraphLibrary.MVVM.ViewModels.GraphViewModel graphViewModel,
            BelraLor.Graph.GraphItem graphItemModel) : base(graphViewModel, graphItemModel)
        {
        }
    }
}
