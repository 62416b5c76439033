/*
 * Graph item view model for UpdateAnimationEventNode models, paired through DataModelType. The
 * constructor only forwards its arguments to GraphItemViewModel and adds no behaviour.
 */
namespace Genome.AnimEditor.MVVM.ViewModels.EventGraph.Nodes
{
    using GraphLibrary.MVVM.ViewModels;
    using GraphLibrary.MVVM.ViewModels.GraphItems;

    using BelraLor.Graph;

    [DataModelType(typeof(DataModel.EventGraph.Nodes.UpdateAnimationEventNode))]
    public sealed class UpdateAnimationEventNodeViewModel : GraphItemViewModel
    {
        public UpdateAnimationEventNodeViewModel(GraphViewModel graphViewModel, GraphItem graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }
}
