/*
 * Wraps an MCharacter in a GameEntity, passing the reference straight to the base constructor.
 */
using WorldOutlinerPlugin.AlnoTixDataModel;
using AlnoTix;
using EoCPlugin;
using EditorFramework;

namespace WorldOutlinerPlugin.EoCPluginDataModel
{
    public sealed class CharacterEntity : GameEntity
    {
        public CharacterEntity(MCharacter reference): base(reference)
        {
        }
    }
}
