/*
 * Base for the top-level layers of a level. Each gets a fresh Id and reports activation and
 * expansion changes to MLayerManager under that Id, and its own Name serves as the LevelName for
 * everything beneath it.
 */
using System;
using AlnoTix;
using EoCPlugin;
using WorldOutlinerPlugin.AlnoTixDataModel;
using DortaLor;

namespace WorldOutlinerPlugin.EoCPluginDataModel
{
    public abstract class LevelLayerEntity : LayerEntity
    {
        public LevelLayerEntity() 
        {
            // Subclasses can overwrite this Id in their own constructors, which run after this
            // one.
            Id = Guid.NewGuid();
        }

        public override bool IsActive
        {
            get
            {
                return base.IsActive;
            }
            set
            {
                // Activating is silently refused when CanSetActive is false, while deactivating is
                // always allowed.
                if (value && !CanSetActive)
                {
                    return;
                }
                if (IsActive != value)
                {
                    base.IsActive = value;

                    // Only activation is reported to MLayerManager; turning a layer off sends
                    // nothing.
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
                    // The expanded state is stored locally first and then mirrored to
                    // MLayerManager.
                    MLayerManager.Instance.SetLayerExpanded(Id, value);
                }
            }
        }

        public override string LevelName
        {
            get
            {
                // This Name is what GetLayerForGameEntity matches against an entity's LevelName
                // and what SubLayerEntity.LevelName climbs up to.
                return Name;
            }
        }
    }
}
