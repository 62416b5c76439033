/*
 * Wraps a list of components in one element with a children list, compiling each one in list order
 * with ComponentCompiler and the shared effect. Unlike ModulesCompiler, it adds the children list
 * even when that list ends up empty.
 */
using QuaroDex.DataLayer;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace QuaroDex.ProcessingLayer.EffectCompiler
{
  internal sealed class ComponentsCompiler : BaseCompiler
  {
    private readonly Effect effect;
    private readonly List<Component> components;

    public ComponentsCompiler(Effect effect, List<Component> components)
      : base("EffectComponents")
    {
      if (null == components)
      {
        throw new ArgumentNullException("components");
      }
      this.effect = effect;
      this.components = components;
    }

    public override XElement Compile()
    {
      XElement element = base.Compile();
      XElement childrenItem = new XElement(ChildrenTag);
      element.Add(childrenItem);

      components.ForEach(component => childrenItem.Add(new ComponentCompiler(effect, component).Compile()));

      return element;
    }
  }
}
