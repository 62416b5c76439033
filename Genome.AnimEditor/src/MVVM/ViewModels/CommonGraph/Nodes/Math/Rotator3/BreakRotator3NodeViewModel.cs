/*
 * Supplies the editor view model for a BreakRotator3Node, tied to it by the DataModelType
 * attribute. Its constructor accepts only that node type and passes it unchanged to
 * GraphItemViewModel.
 */
using Genome.DataModel.CommonGraph.Nodes.Math.Rotator3;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.GraphItems;

namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Nodes.Math.Rotator3
{

    [DataModelType(typeof(BreakRotator3Node))]
    public sealed class BreakRotator3NodeViewModel : GraphItemViewModel
    {
        public BreakRotator3NodeViewModel(GraphViewModel graphViewModel, BreakRotator3Node graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }

}
