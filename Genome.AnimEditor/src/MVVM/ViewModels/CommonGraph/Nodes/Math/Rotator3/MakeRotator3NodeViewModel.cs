/*
 * Supplies the editor view model for a MakeRotator3Node, tied to it by the DataModelType
 * attribute. Its constructor accepts only that node type and passes it unchanged to
 * GraphItemViewModel.
 */
using Genome.DataModel.CommonGraph.Nodes.Math.Rotator3;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.GraphItems;

namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Nodes.Math.Rotator3
{

    [DataModelType(typeof(MakeRotator3Node))]
    public sealed class MakeRotator3NodeViewModel : GraphItemViewModel
    {
        public MakeRotator3NodeViewModel(GraphViewModel graphViewModel, MakeRotator3Node graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }

}
