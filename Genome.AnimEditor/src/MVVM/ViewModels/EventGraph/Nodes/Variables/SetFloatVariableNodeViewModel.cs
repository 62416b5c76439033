/*
 * Graph item view model for SetFloatVariableNode models, paired through DataModelType. It adds
 * nothing, so display and editing come entirely from GraphItemViewModel.
 */
namespace Genome.AnimEditor.MVVM.ViewModels.EventGraph.Nodes.Variables
{
    using GraphLibrary.MVVM.ViewModels;
    using GraphLibrary.MVVM.ViewModels.GraphItems;

    using BelraLor.Graph;

    [DataModelType(typeof(DataModel.EventGraph.Nodes.Variables.SetFloatVariableNode))]
    public sealed class SetFloatVariableNodeViewModel : GraphItemViewModel
    {
        public SetFloatVariableNodeViewModel(GraphViewModel graphViewModel, GraphItem graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }
}
