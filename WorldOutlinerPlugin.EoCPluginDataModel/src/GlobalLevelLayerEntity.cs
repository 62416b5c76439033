/*
 * A level layer that marks itself global on construction, after the base constructor has already
 * given it a fresh Id.
 */
using WorldOutlinerPlugin.AlnoTixDataModel;

namespace WorldOutlinerPlugin.EoCPluginDataModel
{
    public sealed class GlobalLevelLayerEntity : LevelLayerEntity
    {
        public GlobalLevelLayerEntity() 
        {
            IsGlobal = true;
        }
    }
}
