using System;
using QuaroDex.DataLayer;

namespace QuaroDex.EngineLayer.EffectEditor
{
    /// <summary>
    /// Brings an effect loaded from an older file up to the layout the editor and the compiler
    /// expect: an id for the effect, at least one id for every track group, the current version.
    /// </summary>
    public static class EffectTransformer
    {
        public static readonly Version CurrentEffectVersion = new Version(1, 0, 0);

        public static void ToNewFormat(Effect effect)
        {
            if (effect == null)
                throw new ArgumentNullException("effect");

            if (effect.Id == Guid.Empty)
                effect.Id = Guid.NewGuid();

            foreach (var trackGroup in effect.TrackGroups)
            {
                if (trackGroup.Ids.Count == 0)
                    trackGroup.Ids.Add(effect.FreeTrackGroupId);
            }

            if (effect.EffectVersion == null || effect.EffectVersion < CurrentEffectVersion)
                effect.EffectVersion = CurrentEffectVersion;
        }
    }
}
