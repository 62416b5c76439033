/*
 * Supplies the editor view model for a GetAnimationSequenceVariableNode, tied to it by the
 * DataModelType attribute. Its constructor accepts only that node type and passes it unchanged to
 * GraphItemViewModel, which supplies all behaviour.
 */
using Genome.DataModel.CommonGraph.Nodes.Variables;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.GraphItems;

namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Nodes.Variables
{

    [DataModelType(typeof(GetAnimationSequenceVariableNode))]
    public sealed class GetAnimationSequenceVariableNodeViewModel : GraphItemViewModel
    {
        public GetAnimationSequenceVariableNodeViewModel(GraphViewModel graphViewModel, GetAnimationSequenceVariableNode graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }

}
