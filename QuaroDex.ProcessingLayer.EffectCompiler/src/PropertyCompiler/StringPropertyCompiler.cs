/*
 * Compiles string-valued properties into XML, such as file names and text. It adds the value of
 * the first data entry to the base element as a string data element.
 */
using System;
using System.Xml.Linq;
using QuaroDex.DataLayer.Property.Data;

namespace QuaroDex.ProcessingLayer.EffectCompiler.PropertyCompiler
{
  class StringPropertyCompiler : PropertyCompiler
  {
    public StringPropertyCompiler(DataLayer.Property.Property property) : base(property)
    {
      // The is test also accepts types derived from StringProperty.
      if ((property is DataLayer.Property.Types.StringProperty) == false)
      {
        throw new ArgumentException("Property should be StringProperty", "property");
      }
    }

    public override XElement Compile()
    {
      // Any data entry after the first is ignored.
      var propertyData = property.PropertyData[0] as StringPropertyData;
      if (propertyData == null)
      {
        throw new NullReferenceException("Cannot find string property data");
      }

      var element = base.Compile();
      element.Add(CreateLsStringDataElement(ValueAttributeName, propertyData.Value));
      return element;
    }
  }
}
