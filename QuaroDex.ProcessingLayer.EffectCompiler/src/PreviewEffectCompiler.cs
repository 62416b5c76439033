/*
 * Preview variant of the effect compiler, with its own rule for which components are written.
 */
using QuaroDex.DataLayer;
using System.Collections.Generic;
using System.Linq;

namespace QuaroDex.ProcessingLayer.EffectCompiler
{
  internal sealed class PreviewEffectCompiler : BaseEffectCompiler
  {
    public PreviewEffectCompiler(Effect effect)
      : base(effect)
    {
    }

    protected override List<Component> GetComponentsForCompile()
    {
      // Keeps components that are both non-muted and non-muted for preview, then adds the forced
      // ones, dropping duplicates. For example, non-muted A, B, C with non-muted-for-preview B, C,
      // D and forced C, E gives B, C, E.
      return
        effect.NonMutedComponents
             .Intersect(effect.NonMutedForPreviewComponents)
             .Union(effect.ForceNonMutedForPreviewComponents)
             .ToList();
    }
  }
}
