/*
 * Writes one phase as a Phase element holding its duration as a float and its play count as a
 * 32-bit integer. PhasesCompiler calls it once for each phase, in list order.
 */
using QuaroDex.DataLayer;
using System;
using System.Xml.Linq;

namespace QuaroDex.ProcessingLayer.EffectCompiler
{
  internal sealed class PhaseCompiler : BaseCompiler
  {
    private const string DurationAttributeName = "Duration";
    private const string PlayCountAttributeName = "PlayCount";

    private readonly Phase phase;

    public PhaseCompiler(Phase phase)
      : base("Phase")
    {
      if (null == phase)
      {
        throw new ArgumentNullException("phase");
      }
      this.phase = phase;
    }

    public override XElement Compile()
    {
      XElement element = base.Compile();

      element.Add(CreateFloatDataElement(DurationAttributeName, phase.Duration));
      element.Add(CreateInt32DataElement(PlayCountAttributeName, phase.PlayCount));

      return element;
    }
  }
}
