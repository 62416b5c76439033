/*
 * Wraps a component's exposed modules in one element, compiling each with ModuleCompiler. The
 * children list is attached only if at least one module was written, so an empty list gives a bare
 * Modules element.
 */
using QuaroDex.DataLayer;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace QuaroDex.ProcessingLayer.EffectCompiler
{
  internal class ModulesCompiler : BaseCompiler
  {
    private readonly List<DataLayer.Module.Module> modules;

    public ModulesCompiler(List<DataLayer.Module.Module> modules)
      : base("Modules")
    {
      if (null == modules)
      {
        throw new ArgumentNullException("modules");
      }
      this.modules = modules;
    }

    public override XElement Compile()
    {
      XElement element = base.Compile();
      XElement childrenItem = new XElement(ChildrenTag);

      modules.ForEach(module => childrenItem.Add(new ModuleCompiler(module).Compile()));

      if (childrenItem.HasElements) element.Add(childrenItem);

      return element;
    }
  }
}
