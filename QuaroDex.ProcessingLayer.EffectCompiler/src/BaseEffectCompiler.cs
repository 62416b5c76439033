/*
 * Builds the XML subtree for one effect: a region node wrapping a root node that carries the
 * effect's duration and a children list. Phases and inputs are compiled by their own list
 * compilers, and the components come from GetComponentsForCompile, which each concrete subclass
 * overrides to choose which components are written. The order is always Duration, then phases,
 * inputs and components, and any of those three groups that is empty adds no node.
 */
using QuaroDex.DataLayer;
using QuaroDex.DataLayer.Platforms;
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Xml.Linq;

namespace QuaroDex.ProcessingLayer.EffectCompiler
{
  internal abstract class BaseEffectCompiler : BaseCompiler
  {
    private const string EffectRegionName = "Effect";
    private const string RegionTag = "region";
    private const string RootNodeName = "root";
    private const string DurationAttributeName = "Duration";

    protected readonly Effect effect;

    public BaseEffectCompiler(Effect effect)
      : base(EffectRegionName)
    {
      // The effect is checked once here, so subclasses and Compile rely on the field being set.
      if (null == effect)
      {
        throw new ArgumentNullException("effect");
      }
      this.effect = effect;
    }

    public override XElement Compile()
    {
      XElement rootNode = new XElement(Tag, new XAttribute(IdTag, RootNodeName));
      XElement regionNode = new XElement(RegionTag, new XAttribute(IdTag, EffectRegionName));
      XElement childList = new XElement(ChildrenTag);

      regionNode.Add(rootNode);
      rootNode.Add(CreateFloatDataElement(DurationAttributeName, effect.Duration));
      rootNode.Add(childList);

      if (effect.Phases.Any()) childList.Add(new PhasesCompiler(effect.Phases).Compile());
      if (effect.Inputs.Any()) childList.Add(new InputsCompiler(effect.Inputs).Compile());


      List<Component> componentsToCompile = GetComponentsForCompile();
      if (componentsToCompile.Any()) childList.Add(new ComponentsCompiler(effect, componentsToCompile).Compile());

      return regionNode;
    }

    /// <summary>
    /// Called once per Compile; the returned list goes to ComponentsCompiler as it is, and an empty
    /// list leaves out the components node.
    /// </summary>
    protected abstract List<Component> GetComponentsForCompile();
  }
}
