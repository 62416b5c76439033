/*
 * Graph item view model marked with DataModelType for BlendPosesByIntNode; its constructor takes
 * any GraphItem and forwards it with the graph view model to GraphItemViewModel.
 */
using System.Windows;
using Genome.DataModel.AnimGraph.Nodes.Blends;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.GraphItems;
using BelraLor.Helpers;

namespace Genome.AnimEditor.MVVM.ViewModels.AnimGraph.Nodes.Blends;

[DataModelType(typeof(BlendPosesByIntNode))]
public sealed class BlendPosesByIntNodeViewModel : GraphItemViewModel
{
    public BlendPosesByIntNodeViewModel(GraphViewModel graphViewModel, BelraLor.Graph.GraphItem graphItemModel)
        : base(graphViewModel, graphItemModel)
    {
    }
}
