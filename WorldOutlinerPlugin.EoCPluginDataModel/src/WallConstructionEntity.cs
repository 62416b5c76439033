/*
 * Wraps an MWallConstruction in a GameEntity, passing the reference straight to the base
 * constructor.
 */
using WorldOutlinerPlugin.AlnoTixDataModel;
using AlnoTix;
using EoCPlugin;
using EditorFramework;

namespace WorldOutlinerPlugin.EoCPluginDataModel
{
    public sealed class WallConstructionEntity : GameEntity
    {
        public WallConstructionEntity(MWallConstruction reference): base(reference)
        {
        }
    }
}
