/*
 * Presents an MSkeleton as a tree for bone selection, with a single root BoneViewModel built from
 * RootBone. SelectBone clears IsSelected on every bone in AllBones and marks the first bone whose
 * name matches. It records that name in BoneName and then calls SyncToModel, so every
 * BoneViewModel raises its flags again. GetSelectedBoneName reads the selection straight from the
 * bones, not from BoneName.
 */
namespace Genome.AnimEditor.MVVM.ViewModels.SkeletonBoneSelector
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using BelraLor;

    using DortaLor;

    internal sealed class SkeletonViewModel : AbstractViewModel
    {
        private string boneName;

        public MSkeleton Skeleton { get; }

        public string Name
        {
            get { return this.Skeleton.Name; }
        }

        public List<BoneViewModel> Children { get; }

        public int BoneCount
        {
            get { return this.Skeleton.BoneCount; }
        }

        public string BoneName
        {
            get { return this.boneName; }
            private set
            {
                if (this.boneName == value)
                {
                    return;
                }

                this.boneName = value;
                this.OnPropertyChanged("BoneName");
            }
        }

        public SkeletonViewModel(MSkeleton skeleton)
        {
            if (skeleton == null)
            {
                throw new ArgumentNullException(nameof(skeleton));
            }

            this.Skeleton = skeleton;
            this.Children = new List<BoneViewModel> { new BoneViewModel(skeleton.RootBone, null) };
        }

        public void SelectBone(string boneName)
        {
            // Clearing first leaves at most one bone selected by this method. If two bones share a
            // name, only the first match in AllBones is selected.
            this.Skeleton.AllBones.ForEach(bone => bone.IsSelected = false);
            MBone selectedBone = this.Skeleton.AllBones.FirstOrDefault(bone => bone.Name == boneName);

            if (selectedBone != null)
            {
                selectedBone.IsSelected = true;
                this.BoneName = selectedBone.Name;
            }
            else
            {
                // A name that matches no bone leaves no bone selected and sets BoneName to empty.
                this.BoneName = string.Empty;
            }

            this.SyncToModel();
        }

        public string GetSelectedBoneName()
        {
            // This can differ from BoneName, because setting IsSelected through a BoneViewModel
            // changes the bone but not BoneName.
            MBone selectedBone = this.Skeleton.AllBones.FirstOrDefault(bone => bone.IsSelected);

            if (selectedBone == null)
            {
                return string.Empty;
            }

            return selectedBone.Name;
        }

        public void SyncToModel()
        {
            this.Children.ForEach(x => x.SyncToModel());
        }
    }
}
