/*
 * Wraps the effect's phases in one element with a children list and compiles each phase with
 * PhaseCompiler in list order. As with inputs, the children list is added even when empty,
 * although BaseEffectCompiler only calls this when phases exist.
 */
using QuaroDex.DataLayer;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace QuaroDex.ProcessingLayer.EffectCompiler
{
  internal sealed class PhasesCompiler : BaseCompiler
  {
    private readonly List<Phase> phases;

    public PhasesCompiler(List<Phase> phases)
      : base("Phases")
    {
      if (null == phases)
      {
        throw new ArgumentNullException("phases");
      }
      this.phases = phases;
    }

    public override XElement Compile()
    {
      XElement element = base.Compile();
      XElement childrenItem = new XElement(ChildrenTag);
      element.Add(childrenItem);

      phases.ForEach(phase => childrenItem.Add(new PhaseCompiler(phase).Compile()));

      return element;
    }
  }
}
