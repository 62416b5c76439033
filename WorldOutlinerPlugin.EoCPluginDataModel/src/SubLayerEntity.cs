/*
 * A layer that mirrors each change of its activity, expansion, hidden and locked state and name
 * into MLayerManager under its own Id. Hiding and locking are coupled: hiding also locks,
 * unlocking also unhides, and both cascade to every descendant. Its LevelName comes from the
 * nearest enclosing LevelLayerEntity.
 */
using System;
using WorldOutlinerPlugin.AlnoTixDataModel;
using DortaLor;

namespace WorldOutlinerPlugin.EoCPluginDataModel
{
    public sealed class SubLayerEntity : LayerEntity
    {
        /// <summary>
        /// A name prefix; the trailing space is part of the value.
        /// </summary>
        public const string DefaultFolderName = "New Layer ";

        public override bool IsActive
        {
            get
            {
                return base.IsActive;
            }
            set
            {
                // Activation is refused when CanSetActive is false; only activation is reported to
                // MLayerManager.
                if (value && !CanSetActive)
                {
                    return;
                }
                if (IsActive != value)
                {
                    base.IsActive = value;

                    if (value)
                    {
                        MLayerManager.Instance.SetLayerActive(Id);
                    }
                }
            }
        }

        public override bool IsExpanded
        {
            get
            {
                return base.IsExpanded;
            }
            set
            {
                if (IsExpanded != value)
                {
                    base.IsExpanded = value;

                    MLayerManager.Instance.SetLayerExpanded(Id, value);
                }
            }
        }

        public override bool IsHiddenInScene
        {
            get
            {
                return base.IsHiddenInScene;
            }
            set
            {
                // Locking happens before MLayerManager hears about the hide. Unhiding sets
                // IsLocked to false, whose setter calls back here, but the base value is already
                // stored, so the guard ends the loop.
                if (IsHiddenInScene != value)
                {
                    base.IsHiddenInScene = value;

                    IsLocked = value;

                    MLayerManager.Instance.SetLayerHidden(Id, value);

                    // Unlike LevelEntity, this cascade reaches every descendant, not only
                    // sublayers.
                    foreach (Entity entity in Descendants)
                    {
                        entity.IsHiddenInScene = value;
                    }
                }
            }
        }

        public override bool IsLocked
        {
            get
            {
                return base.IsLocked;
            }
            set
            {
                if (IsLocked != value)
                {
                    base.IsLocked = value;

                    // Unlocking a hidden sublayer unhides it first, which also reports the hide
                    // change to MLayerManager, before the lock change is reported.
                    if (!value)
                    {
                        IsHiddenInScene = false; //layers should always be visible if unlocked.
                    }

                    MLayerManager.Instance.SetLayerLocked(Id, value);

                    foreach (Entity entity in Descendants)
                    {
                        entity.IsLocked = value;
                    }
                }
            }
        }
        public override string LevelName
        {
            get
            {
                Entity parent = OwnerEntity;
                // Climbs owners until it reaches a LevelLayerEntity or an entity with no owner.
                // For example, a sublayer inside another sublayer inside a level layer named
                // "Town" returns "Town"; with no level layer above, the base value is used.
                while (parent != null && !(parent is LevelLayerEntity || parent.OwnerEntity == null))
                {
                    parent = parent.OwnerEntity;
                }
                if (parent is LevelLayerEntity)
                {
                    return parent.LevelName;
                }
                else
                {
                    return base.LevelName;
                }
            }
        }
        
        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                // The layer is registered under its current (old) Name before renaming, so
                // MLayerManager has an entry to rename even if the constructor skipped
                // registration.
                if (OwnerEntity != null)
                {
                    MLayerManager.Instance.EnsureLayerExists(OwnerEntity.Id, Id, Name);
                }
                MLayerManager.Instance.RenameLayer(Id, value);
                // The local name is updated only after MLayerManager has been told.
                base.Name = value;
            }
        }

        /// <summary>
        /// Creates a layer with a fresh Id and registers it with MLayerManager only if an owner is
        /// already set; otherwise registration waits for the Name setter.
        /// </summary>
        public SubLayerEntity(string name)
        {
            Id = Guid.NewGuid();

            if (OwnerEntity != null)
            {
                MLayerManager.Instance.EnsureLayerExists(OwnerEntity.Id, Id, name);
            }
            // Assigning through base.Name avoids the overridden setter's MLayerManager calls.
            base.Name = name;
        }
    }
}
