/*
 * Writes one dependent-resource element whose Object value is the referenced guid as a string.
 */
using QuaroDex.DataLayer;
using System;
using System.Xml.Linq;

namespace QuaroDex.ProcessingLayer.EffectCompiler
{
  internal sealed class EffectDependencyCompiler : BaseCompiler
  {
    private const string ObjectAttributeName = "Object";

    private readonly Guid referenceGuid;

    public EffectDependencyCompiler(Guid referenceGuid)
      : base("DependentResource")
    {
      this.referenceGuid = referenceGuid;
    }

    public override XElement Compile()
    {
      XElement element = base.Compile();

      // Guid.ToString() with no format gives the hyphenated form of 32 hex digits in 8-4-4-4-12
      // groups.
      element.Add(CreateFixedStringDataElement(ObjectAttributeName, referenceGuid.ToString()));

      return element;
    }
  }
}
