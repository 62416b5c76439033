using WorldOutlinerPlugin.EoCPluginDataModel;
using WorldOutlinerPlugin.AlnoTixDataModel;
using BelraLor.Attributes;
using WorldOutlinerPlugin.LSFrameworkPluginDataModel;

namespace WorldOutlinerPlugin.WorldOutliner.MVVM.ViewModels
{
    /// <summary>
    /// View of a <see cref="EoCPluginDataModel.GlobalLevelLayerEntity"/> entity.
    /// </summary>
    [ModelType(typeof(EoCPluginDataModel.GlobalLevelLayerEntity))]
    public sealed class GlobalLevelLayerEntityViewModel : LayerEntityViewModel
    {
        /// <inheritdoc />
        public override bool CanSetActive => false;


        /// <inheritdoc />
        public GlobalLevelLayerEntityViewModel(EntityViewModel parent, Entity item) : base(parent, item) { }
    }

    /// <summary>
    /// View of a <see cref="EoCPluginDataModel.ItemEntity"/> entity.
    /// </summary>
    [ModelType(typeof(EoCPluginDataModel.ItemEntity))]
    public sealed class ItemEntityViewModel : EntityViewModel
    {
        /// <inheritdoc />
        public ItemEntityViewModel(EntityViewModel parent, Entity item) : base(parent, item) { }
    }

    /// <summary>
    /// View of a <see cref="EoCPluginDataModel.LevelLayerEntity"/> entity.
    /// </summary>
    [ModelType(typeof(EoCPluginDataModel.LevelLayerEntity))]
    public sealed class LevelLayerEntityViewModel : LayerEntityViewModel
    {
        /// <inheritdoc />
        public override bool CanSetActive => !IsActive;


        /// <inheritdoc />
        public LevelLayerEntityViewModel(EntityViewModel parent, Entity item) : base(parent, item) { }
    }

    /// <summary>
    /// View of a <see cref="EoCPluginDataModel.LevelTemplateEntity"/> entity.
    /// </summary>
    [ModelType(typeof(EoCPluginDataModel.LevelTemplateEntity))]
    public sealed class LevelTemplateEntityViewModel : EntityViewModel
    {
        /// <inheritdoc />
        public LevelTemplateEntityViewModel(EntityViewModel parent, Entity item) : base(parent, item) { }
    }

    /// <summary>
    /// View of a <see cref="EoCPluginDataModel.SceneryEntity"/> entity.
    /// </summary>
    [ModelType(typeof(EoCPluginDataModel.SceneryEntity))]
    public sealed class SceneryEntityViewModel : EntityViewModel
    {
        /// <inheritdoc />
        public SceneryEntityViewModel(EntityViewModel parent, Entity item) : base(parent, item) { }
    }

    /// <summary>
    /// View of a <see cref="EoCPluginDataModel.TriggerEntity"/> entity.
    /// </summary>
    [ModelType(typeof(EoCPluginDataModel.TriggerEntity))]
    public sealed class TriggerEntityViewModel : EntityViewModel
    {
        /// <inheritdoc />
        public TriggerEntityViewModel(EntityViewModel parent, Entity item) : base(parent, item) { }
    }

    /// <summary>
    /// View of a <see cref="EoCPluginDataModel.WallConstructionEntity"/> entity.
    /// </summary>
    [ModelType(typeof(EoCPluginDataModel.WallConstructionEntity))]
    public sealed class WallConstructionEntityViewModel : EntityViewModel
    {
        /// <inheritdoc />
        public WallConstructionEntityViewModel(EntityViewModel parent, Entity item) : base(parent, item) { }
    }

    /// <summary>
    /// View of a <see cref="EoCPluginDataModel.SplineEntity"/> entity.
    /// </summary>
    [ModelType(typeof(EoCPluginDataModel.SplineEntity))]
    public sealed class SplineEntityViewModel : EntityViewModel
    {
        /// <inheritdoc />
        public SplineEntityViewModel(EntityViewModel parent, Entity item) : base(parent, item) { }
    }

    /// <summary>
    /// View of a <see cref="LSFrameworkPluginDataModel.LightProbeEntity"/> entity.
    /// </summary>
    [ModelType(typeof(LSFrameworkPluginDataModel.LightProbeEntity))]
    public sealed class LightProbeEntityViewModel : EntityViewModel
    {
        /// <inheritdoc />
        public LightProbeEntityViewModel(EntityViewModel parent, Entity item) : base(parent, item) { }
    }

    /// <summary>
    /// View of a <see cref="LSFrameworkPluginDataModel.PointLightEntity"/> entity.
    /// </summary>
    [ModelType(typeof(LSFrameworkPluginDataModel.PointLightEntity))]
    public sealed class PointLightEntityViewModel : EntityViewModel
    {
        /// <inheritdoc />
        public PointLightEntityViewModel(EntityViewModel parent, Entity item) : base(parent, item) { }
    }

    /// <summary>
    /// View of a <see cref="LSFrameworkPluginDataModel.ReferenceEntity"/> entity.
    /// </summary>
    [ModelType(typeof(LSFrameworkPluginDataModel.ReferenceEntity))]
    public sealed class ReferenceEntityViewModel : EntityViewModel
    {
        /// <inheritdoc />
        public ReferenceEntityViewModel(EntityViewModel parent, Entity item) : base(parent, item) { }
    }

    /// <summary>
    /// View of a <see cref="LSFrameworkPluginDataModel.Text3DEntity"/> entity.
    /// </summary>
    [ModelType(typeof(LSFrameworkPluginDataModel.Text3DEntity))]
    public sealed class Text3DEntityViewModel : EntityViewModel
    {
        /// <inheritdoc />
        public Text3DEntityViewModel(EntityViewModel parent, Entity item) : base(parent, item) { }
    }

    /// <summary>
    /// View of a <see cref="EoCPluginDataModel.SubLayerEntity"/> entity.
    /// </summary>
    [ModelType(typeof(EoCPluginDataModel.SubLayerEntity))]
    public sealed class SubLayerEntityViewModel : LayerEntityViewModel
    {
        /// <inheritdoc />
        public SubLayerEntityViewModel(EntityViewModel parent, Entity item) : base(parent, item) { }
    }

    /// <summary>
    /// View of a <see cref="EoCPluginDataModel.LocalLevelLayerEntity"/> entity.
    /// </summary>
    [ModelType(typeof(EoCPluginDataModel.LocalLevelLayerEntity))]
    public sealed class LocalLevelLayerEntityViewModel : LayerEntityViewModel
    {
        /// <inheritdoc />
        public LocalLevelLayerEntityViewModel(EntityViewModel parent, Entity item) : base(parent, item) { }
    }
}
