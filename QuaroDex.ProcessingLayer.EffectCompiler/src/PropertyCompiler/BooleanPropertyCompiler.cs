/*
 * Compiles an integer-backed property into the common property element plus one boolean value
 * element. The constructor accepts only IntegerProperty, and Compile throws if the first data
 * entry is not IntegerPropertyData.
 */
using System;
using System.Xml.Linq;
using QuaroDex.DataLayer.Property;
using QuaroDex.DataLayer.Property.Data;
using QuaroDex.DataLayer.Property.Types;


namespace QuaroDex.ProcessingLayer.EffectCompiler.PropertyCompiler
{
	internal sealed class BooleanPropertyCompiler : PropertyCompiler
	{
		public BooleanPropertyCompiler(QuaroDex.DataLayer.Property.Property property)
			: base(property)
		{
			if (property == null)
			{
				throw new ArgumentNullException("property");
			}
			
			if (!(property is IntegerProperty))
			{
				throw new ArgumentException("Property should be IntegerProperty", "property");
			}
		}

		public override XElement Compile()
		{
			var data = property.PropertyData[0] as IntegerPropertyData;
			
			if (data == null)
			{
				throw new NullReferenceException("Cannot find boolean property data");
			}
			
			var result = base.Compile();
			
			// Any nonzero value becomes true, so 2 and -1 both compile as true and only 0 as
			// false.
			result.Add(CreateBooleanDataElement(ValueAttributeName, data.Value != 0));
				
			return result;
		}
	}
}
