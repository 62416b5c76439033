/*
 * Link view model marked with DataModelType for ComponentSpaceAnimationPoseLink; it declares
 * nothing of its own and forwards the owner graph and link model to LinkViewModel.
 */
using System.Windows;
using Genome.DataModel.AnimGraph.Links;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.Links;
using BelraLor.Helpers;

namespace Genome.AnimEditor.MVVM.ViewModels.AnimGraph.Links;

[DataModelType(typeof(ComponentSpaceAnimationPoseLink))]
public sealed class ComponentSpaceAnimationPoseLinkViewModel : LinkViewModel
{
    public ComponentSpaceAnimationPoseLinkViewModel(GraphViewModel owner, ComponentSpaceAnimationPoseLink model)
        : base(owner, model)
    {
    }
}
