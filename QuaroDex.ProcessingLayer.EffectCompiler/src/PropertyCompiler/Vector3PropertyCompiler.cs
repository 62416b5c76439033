/*
 * Compiles a vector3 property by appending the value of its first data entry to the base element
 * as a vector3 data element.
 */
using System;
using System.Xml.Linq;

namespace QuaroDex.ProcessingLayer.EffectCompiler.PropertyCompiler
{
  class Vector3PropertyCompiler : PropertyCompiler
  {
    const string Float3Tag = "float3";
    const string XAttributeName = "x";
    const string YAttributeName = "y";
    const string ZAttributeName = "z";

    public Vector3PropertyCompiler(DataLayer.Property.Property property) : base(property)
    {
      // Rejection happens at construction, so a compiler built for the wrong property type never
      // reaches Compile.
      if ((property is DataLayer.Property.Types.Vector3Property) == false)
      {
        throw new ArgumentException("Property should be Vector3Property", "property");
      }
    }

    public override XElement Compile()
    {
      // The value is read only from the first data entry. If that entry is not vector3 data, the
      // cast gives null and Compile throws.
      var propertyData = property.PropertyData[0] as DataLayer.Property.Data.Vector3PropertyData;
      if (propertyData == null)
      {
        throw new NullReferenceException("Cannot find vector3 property data");
      }

      var element = base.Compile();
      element.Add(CreateVector3DataElement(ValueAttributeName, propertyData.Value));
      return element;
    }
  }
}
