/*
 * Link view model tied to AnimationPoseLink by its DataModelType attribute; it adds no members and
 * passes the owner graph and model to LinkViewModel.
 */
using System.Windows;
using Genome.DataModel.AnimGraph.Links;
using GraphLibrary.MVVM.ViewModels;
using GraphLibrary.MVVM.ViewModels.Links;
using BelraLor.Helpers;

namespace Genome.AnimEditor.MVVM.ViewModels.AnimGraph.Links;

[DataModelType(typeof(AnimationPoseLink))]
public sealed class AnimationPoseLinkViewModel : LinkViewModel
{
    public AnimationPoseLinkViewModel(GraphViewModel owner, AnimationPoseLink model)
        : base(owner, model)
    {
    }
}
