using WorldOutlinerPlugin.EoCPluginDataModel;
using WorldOutlinerPlugin.AlnoTixDataModel;
using BelraLor.Attributes;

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
}
