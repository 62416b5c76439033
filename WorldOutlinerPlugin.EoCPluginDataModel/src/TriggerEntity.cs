/*
 * Wraps an MEoCTrigger in a GameEntity, passing the reference straight to the base constructor.
 */
using WorldOutlinerPlugin.AlnoTixDataModel;
using AlnoTix;
using EoCPlugin;
using EditorFramework;

namespace WorldOutlinerPlugin.EoCPluginDataModel
{
    public sealed class TriggerEntity : GameEntity
    {
        public TriggerEntity(MEoCTrigger reference): base(reference)
        {
        }
    }
}
