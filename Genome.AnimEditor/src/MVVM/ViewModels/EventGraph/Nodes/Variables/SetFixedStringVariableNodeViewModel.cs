/*
 * Graph item view model for SetFixedStringVariableNode models, paired through DataModelType. It
 * adds nothing, so display and editing come entirely from GraphItemViewModel.
 */
namespace Genome.AnimEditor.MVVM.ViewModels.EventGraph.Nodes.Variables
{
    using GraphLibrary.MVVM.ViewModels;
    using GraphLibrary.MVVM.ViewModels.GraphItems;

    using BelraLor.Graph;

    [DataModelType(typeof(DataModel.EventGraph.Nodes.Variables.SetFixedStringVariableNode))]
    public sealed class SetFixedStringVariableNodeViewModel : GraphItemViewModel
    {
        public SetFixedStringVariableNodeViewModel(GraphViewModel graphViewModel, GraphItem graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }
}
