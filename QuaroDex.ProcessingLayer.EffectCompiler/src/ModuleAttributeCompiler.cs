/*
 * Writes one exposed module attribute as a FullName element whose Object value is the full name of
 * the property the attribute points at.
 */
using QuaroDex.DataLayer;
using QuaroDex.DataLayer.Module;
using System;
using System.Xml.Linq;

namespace QuaroDex.ProcessingLayer.EffectCompiler
{
  internal sealed class ModuleAttributeCompiler : BaseCompiler
  {
    private const string ObjectAttributeName = "Object";

    private ModuleAttribute ModuleAttribute { get; set; }

    private Component Component { get; set; }

    public ModuleAttributeCompiler(ModuleAttribute moduleAttribute, Component component)
      : base("FullName")
    {
      if (null == moduleAttribute)
      {
        throw new ArgumentNullException("moduleAttribute");
      }
      if (null == component)
      {
        throw new ArgumentNullException("component");
      }

      ModuleAttribute = moduleAttribute;
      Component = component;
    }

    public override XElement Compile()
    {
      XElement element = base.Compile();
      // The name is taken from the component factory's compilation properties, not from the
      // component instance's. It is found by the attribute's property id, and that id must be
      // present in the factory's set for the lookup to succeed.
      element.Add(CreateFixedStringDataElement(ObjectAttributeName, Component.ComponentFactory.Properties.PropertiesForCompilation[ModuleAttribute.Property.Id].FullName));

      return element;
    }
  }
}
