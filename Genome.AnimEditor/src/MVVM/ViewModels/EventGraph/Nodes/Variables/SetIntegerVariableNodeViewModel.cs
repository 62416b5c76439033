/*
 * Graph item view model for SetIntegerVariableNode models, paired through DataModelType. It adds
 * nothing, so display and editing come entirely from GraphItemViewModel.
 */
namespace Genome.AnimEditor.MVVM.ViewModels.EventGraph.Nodes.Variables
{
    using GraphLibrary.MVVM.ViewModels;
    using GraphLibrary.MVVM.ViewModels.GraphItems;

    using BelraLor.Graph;

    [DataModelType(typeof(DataModel.EventGraph.Nodes.Variables.SetIntegerVariableNode))]
    public sealed class SetIntegerVariableNodeViewModel : GraphItemViewModel
    {
        public SetIntegerVariableNodeViewModel(GraphViewModel graphViewModel, GraphItem graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }
}
