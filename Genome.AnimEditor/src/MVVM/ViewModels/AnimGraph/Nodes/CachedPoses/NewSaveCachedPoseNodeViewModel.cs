/*
 * Graph item view model marked with DataModelType for NewSaveCachedPoseNode; its constructor
 * accepts any GraphItem and forwards it with the graph view model to GraphItemViewModel.
 */
using System.Windows;
using Genome.DataModel.AnimGraph.Nodes.CachedPoses;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.GraphItems;
using BelraLor.Helpers;

namespace Genome.AnimEditor.MVVM.ViewModels.AnimGraph.Nodes.CachedPoses;

[DataModelType(typeof(NewSaveCachedPoseNode))]
public sealed class NewSaveCachedPoseNodeViewModel : GraphItemViewModel
{
    public NewSaveCachedPoseNodeViewModel(GraphViewModel graphViewModel, BelraLor.Graph.GraphItem graphItemModel)
        : base(graphViewModel, graphItemModel)
    {
    }
}
