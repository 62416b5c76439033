/*
 * Four enums that together describe a surface: the layer it lies in, its base material, an
 * adjective and a modifier.
 */
namespace LSStaticFlags
{
    // The surface kinds the AI grid panel paints: layer, base, adjective and modifier.

    public enum ESurfaceLayer
    {
        /// <summary>
        /// Value 0, which an unset ESurfaceLayer field holds; the cloud layer is 1.
        /// </summary>
        eSurfaceLayer,
        eSurfaceLayerCloud
    }

    /// <summary>
    /// Members take values from 0 in declaration order, so inserting one renumbers every member
    /// after it.
    /// </summary>
    public enum ESurfaceBase
    {
        eSurfaceBaseNone,
        eSurfaceBaseWater,
        eSurfaceBaseFire,
        eSurfaceBaseOil,
        eSurfaceBaseBlood,
        eSurfaceBasePoison,
        eSurfaceBaseSource,
        eSurfaceBaseWeb,
        eSurfaceBaseLava,
        eSurfaceBaseSulfurium,
        eSurfaceBaseSmoke,
        eSurfaceBaseExplosion,
        eSurfaceBaseFrost,
        eSurfaceBaseDeathfog,
        eSurfaceBaseIrreplaceable
    }

    public enum ESurfaceAdjective
    {
        eSurfaceAdjectiveNone,
        eSurfaceAdjectiveBlessed,
        eSurfaceAdjectiveCursed
    }

    public enum ESurfaceModifier
    {
        eSurfaceModifierNone,
        eSurfaceModifierElectrified,
        eSurfaceModifierFrozen
    }
}
