/*
 * Graph item view model marked with DataModelType for GetRagdollPoseNode; it adds no members and
 * forwards the graph view model and node to GraphItemViewModel.
 */
using System.Windows;
using Genome.DataModel.AnimGraph.Nodes.Additional;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.GraphItems;
using BelraLor.Helpers;

namespace Genome.AnimEditor.MVVM.ViewModels.AnimGraph.Nodes.Additional;

[DataModelType(typeof(GetRagdollPoseNode))]
public sealed class GetRagdollPoseNodeViewModel : GraphItemViewModel
{
    public GetRagdollPoseNodeViewModel(GraphViewModel graphViewModel, GetRagdollPoseNode ragdollNode)
        : base(graphViewModel, ragdollNode)
    {
    }
}
