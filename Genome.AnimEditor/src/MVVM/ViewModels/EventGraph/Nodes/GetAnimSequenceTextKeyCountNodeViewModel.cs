/*
 * Graph item view model for GetAnimSequenceTextKeyCountNode models, paired through DataModelType.
 * It adds nothing, so display and editing come entirely from GraphItemViewModel.
 */
namespace Genome.AnimEditor.MVVM.ViewModels.EventGraph.Nodes
{
    using GraphLibrary.MVVM.ViewModels;
    using GraphLibrary.MVVM.ViewModels.GraphItems;

    using BelraLor.Graph;

    [DataModelType(typeof(DataModel.EventGraph.Nodes.GetAnimSequenceTextKeyCountNode))]
    public sealed class GetAnimSequenceTextKeyCountNodeViewModel : GraphItemViewModel
    {
        public GetAnimSequenceTextKeyCountNodeViewModel(GraphViewModel graphViewModel, GraphItem graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }
}
