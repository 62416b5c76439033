/*
 * Writes one module as its name plus a children list holding a FullName element for each exposed
 * attribute, in list order. The owning component is taken from the module's container and cast to
 * Component, so every attribute is resolved against that same component's factory. The children
 * list is kept even when no attribute is exposed.
 */
using QuaroDex.DataLayer;
using System;
using System.Xml.Linq;

namespace QuaroDex.ProcessingLayer.EffectCompiler
{
  internal sealed class ModuleCompiler : BaseCompiler
  {
    private readonly DataLayer.Module.Module module;

    public ModuleCompiler(DataLayer.Module.Module module)
      : base("Module")
    {
      if (null == module)
      {
        throw new ArgumentNullException("module");
      }
      this.module = module;
    }

    public override XElement Compile()
    {
      XElement element = base.Compile();
      element.Add(CreateLsStringDataElement(NameAttributeName, module.Name));

      XElement childrenItem = new XElement(ChildrenTag);
      element.Add(childrenItem);

      module.ExposedAttributes.ForEach(attribute => childrenItem.Add(new ModuleAttributeCompiler(attribute, (Component)module.ModuleContainer.Component).Compile()));

      return element;
    }
  }
}
