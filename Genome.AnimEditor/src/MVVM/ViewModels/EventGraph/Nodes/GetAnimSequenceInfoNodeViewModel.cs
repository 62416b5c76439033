/*
 * Graph item view model for GetAnimSequenceInfoNode models, paired through DataModelType. The
 * constructor only hands the graph and the model to GraphItemViewModel.
 */
namespace Genome.AnimEditor.MVVM.ViewModels.EventGraph.Nodes
{
    using GraphLibrary.MVVM.ViewModels;
    using GraphLibrary.MVVM.ViewModels.GraphItems;

    using BelraLor.Graph;

    [DataModelType(typeof(DataModel.EventGraph.Nodes.GetAnimSequenceInfoNode))]
    public sealed class GetAnimSequenceInfoNodeViewModel : GraphItemViewModel
    {
        public GetAnimSequenceInfoNodeViewModel(GraphViewModel graphViewModel, GraphItem graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }
}
