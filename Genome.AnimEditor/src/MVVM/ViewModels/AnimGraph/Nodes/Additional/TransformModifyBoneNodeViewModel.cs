/*
 * Graph item view model marked with DataModelType for TransformModifyBoneNode; it adds no members
 * of its own and forwards the graph view model and node to GraphItemViewModel.
 */
using System.Windows;
using Genome.DataModel.AnimGraph.Nodes.Additional;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.GraphItems;
using BelraLor.Helpers;

namespace Genome.AnimEditor.MVVM.ViewModels.AnimGraph.Nodes.Additional;

[DataModelType(typeof(TransformModifyBoneNode))]
public sealed class TransformModifyBoneNodeViewModel : GraphItemViewModel
{
    public TransformModifyBoneNodeViewModel(GraphViewModel graphViewModel, TransformModifyBoneNode graphItemModel)
        : base(graphViewModel, graphItemModel)
    {
    }
}
