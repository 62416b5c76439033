/*
 * Supplies the editor view model for a BreakVector3Node, tied to it by the DataModelType
 * attribute. Its constructor accepts only that node type and passes it unchanged to
 * GraphItemViewModel.
 */
using Genome.DataModel.CommonGraph.Nodes.Math.Vector3;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.GraphItems;

namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Nodes.Math.Vector3
{

    [DataModelType(typeof(BreakVector3Node))]
    public sealed class BreakVector3NodeViewModel : GraphItemViewModel
    {
        public BreakVector3NodeViewModel(GraphViewModel graphViewModel, BreakVector3Node graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }

}
