/*
 * Full-save variant of the effect compiler, which writes every component that is not muted.
 */
using QuaroDex.DataLayer;
using System.Collections.Generic;

namespace QuaroDex.ProcessingLayer.EffectCompiler
{
  internal sealed class EffectCompiler : BaseEffectCompiler
  {
    public EffectCompiler(Effect effect)
      : base(effect)
    {
    }

    protected override List<Component> GetComponentsForCompile()
    {
      return effect.NonMutedComponents;
    }
  }
}
