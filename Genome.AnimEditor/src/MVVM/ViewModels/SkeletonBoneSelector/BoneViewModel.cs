/*
 * Wraps an MBone as a node in a bone-selection tree, and builds a matching view-model tree by
 * recursing through the bone's Children. Name, IsExpanded and IsSelected read and write the bone
 * directly, so the bone owns that state. Visibility is a cached copy of the bone's IsVisible flag,
 * refreshed only by SyncVisibilityToModel. SyncToModel walks the whole subtree, refreshing
 * visibility and raising the expansion and selection notifications again. This lets bindings pick
 * up changes made directly on the bones.
 */
namespace Genome.AnimEditor.MVVM.ViewModels.SkeletonBoneSelector
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    using BelraLor;

    using DortaLor;

    internal sealed class BoneViewModel : AbstractViewModel
    {
        private readonly MBone bone;

        private Visibility visibility;

        public string Name
        {
            get { return this.bone.Name; }
        }

        public List<BoneViewModel> Children { get; }

        public BoneViewModel Parent { get; }

        public BoneViewModel(MBone bone, BoneViewModel parent)
        {
            if (bone == null)
            {
                throw new ArgumentNullException(nameof(bone));
            }

            this.bone = bone;
            this.Parent = parent;
            // Children is filled only here, recursively. SyncToModel refreshes the flags but never
            // rebuilds this list.
            this.Children = new List<BoneViewModel>(bone.Children.Select(item => new BoneViewModel(item, this)));
            this.SyncVisibilityToModel();
        }

        public Visibility Visibility
        {
            get
            {
                return this.visibility;
            }

            // The private setter means Visibility changes only by syncing from the bone.
            private set
            {
                if (this.visibility != value)
                {
                    this.visibility = value;
                    this.OnPropertyChanged("Visibility");
                }
            }
        }

        public bool IsExpanded
        {
            get { return this.bone.IsExpanded; }
            set
            {
                if (this.bone.IsExpanded != value)
                {
                    this.bone.IsExpanded = value;
                    this.OnPropertyChanged("IsExpanded");
                }
            }
        }

        public bool IsSelected
        {
            get { return this.bone.IsSelected; }
            set
            {
                if (this.bone.IsSelected != value)
                {
                    this.bone.IsSelected = value;
                    this.OnPropertyChanged("IsSelected");
                }
            }
        }

        public void SyncToModel()
        {
            this.SyncVisibilityToModel();
            this.OnPropertyChanged("IsExpanded");
            this.OnPropertyChanged("IsSelected");
            this.Children.ForEach(x => x.SyncToModel());
        }

        private void SyncVisibilityToModel()
        {
            // A bone that is not visible maps to Collapsed rather than Hidden, so it takes no
            // layout space.
            this.Visibility = this.bone.IsVisible ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
