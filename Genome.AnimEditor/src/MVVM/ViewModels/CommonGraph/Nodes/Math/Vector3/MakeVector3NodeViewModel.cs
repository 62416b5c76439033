/*
 * Supplies the editor view model for a MakeVector3Node, tied to it by the DataModelType attribute.
 * Its constructor accepts only that node type and passes it straight to GraphItemViewModel.
 */
using Genome.DataModel.CommonGraph.Nodes.Math.Vector3;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.GraphItems;

namespace Genome.AnimEditor.MVVM.ViewModels.CommonGraph.Nodes.Math.Vector3
{

    [DataModelType(typeof(MakeVector3Node))]
    public sealed class MakeVector3NodeViewModel : GraphItemViewModel
    {
        public MakeVector3NodeViewModel(GraphViewModel graphViewModel, MakeVector3Node graphItemModel)
            : base(graphViewModel, graphItemModel)
        {
        }
    }

}
