/*
 * Wraps an MScenery in a GameEntity, passing the reference straight to the base constructor.
 */
using WorldOutlinerPlugin.AlnoTixDataModel;
using AlnoTix;
using EoCPlugin;
using EditorFramework;

namespace WorldOutlinerPlugin.EoCPluginDataModel
{
    public sealed class SceneryEntity : GameEntity
    {
        public SceneryEntity(MScenery reference): base(reference)
        {
        }
    }
}
