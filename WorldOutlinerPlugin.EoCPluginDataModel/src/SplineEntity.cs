/*
 * Wraps an MEoCSpline in a GameEntity, passing the reference straight to the base constructor.
 */
using WorldOutlinerPlugin.AlnoTixDataModel;
using AlnoTix;
using EoCPlugin;
using EditorFramework;

namespace WorldOutlinerPlugin.EoCPluginDataModel
{
    public sealed class SplineEntity : GameEntity
    {
        public SplineEntity(MEoCSpline reference): base(reference)
        {
        }
    }
}
