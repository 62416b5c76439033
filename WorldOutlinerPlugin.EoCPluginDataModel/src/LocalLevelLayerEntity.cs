/*
 * A level layer with a fixed, shared Id instead of a random one, whose activation is reported to
 * MLayerManager as Guid.Empty rather than as its own Id.
 */
using System;
using WorldOutlinerPlugin.AlnoTixDataModel;
using DortaLor;
using AlnoTix;

namespace WorldOutlinerPlugin.EoCPluginDataModel
{
    public sealed class LocalLevelLayerEntity : LevelLayerEntity
    {
        private static readonly Guid LocalLevelCategoryId = Guid.Parse("FDC8CDBB-A858-40F7-BBE3-B95099135DF2");

        public LocalLevelLayerEntity()
        {
            // This replaces the random Id assigned by the base constructor, so every instance
            // shares the same Id.
            Id = LocalLevelCategoryId;
        }

        public override bool IsActive
        {
            get
            {
                return base.IsActive;
            }
            set {
                // This follows the same rules as the base setter: activation is refused when
                // CanSetActive is false, and only activation is reported.
                if (value && !CanSetActive)
                {
                    return;
                }
                if (IsActive != value)
                {
                    base.IsActive = value;

                    if (value)
                    {
                        MLayerManager.Instance.SetLayerActive(Guid.Empty);
                    }
                }
            }
        }
    }
}
