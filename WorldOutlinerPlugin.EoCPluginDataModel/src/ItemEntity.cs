/*
 * Wraps an MItem in a GameEntity, passing the reference straight to the base constructor.
 */
using WorldOutlinerPlugin.AlnoTixDataModel;
using AlnoTix;
using EoCPlugin;
using EditorFramework;

namespace WorldOutlinerPlugin.EoCPluginDataModel
{
    public sealed class ItemEntity : GameEntity
    {
        public ItemEntity(MItem reference): base(reference)
        {
        }
    }
}
