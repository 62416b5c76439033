/*
 * Wraps an MLevelTemplate in a GameEntity, passing the reference straight to the base constructor.
 */
using WorldOutlinerPlugin.AlnoTixDataModel;
using AlnoTix;
using EoCPlugin;
using EditorFramework;

namespace WorldOutlinerPlugin.EoCPluginDataModel
{
    public sealed class LevelTemplateEntity : GameEntity
    {
        public LevelTemplateEntity(MLevelTemplate reference): base(reference)
        {
        }
    }
}
