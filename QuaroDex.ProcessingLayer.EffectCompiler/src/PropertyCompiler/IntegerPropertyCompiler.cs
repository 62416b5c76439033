/*
 * Compiles an IntegerProperty into the common property element plus one Int32 value element from
 * its first data entry. The constructor rejects other property kinds.
 */
using System;
using System.Xml.Linq;
using QuaroDex.DataLayer.Property;
using QuaroDex.DataLayer.Property.Data;
using QuaroDex.DataLayer.Property.Types;


namespace QuaroDex.ProcessingLayer.EffectCompiler.PropertyCompiler
{
	internal class IntegerPropertyCompiler : PropertyCompiler
	{
		public IntegerPropertyCompiler(QuaroDex.DataLayer.Property.Property property)
			: base(property)
		{
			if (!(property is IntegerProperty))
			{
				throw new ArgumentException("Property should be IntegerProperty", "property");
			}
		}

		public override XElement Compile()
		{
			// It takes the same input type as BooleanPropertyCompiler, but writes the raw number,
			// so 2 stays 2 rather than becoming true.
			var data = property.PropertyData[0] as IntegerPropertyData;

			if (data == null)
			{
				throw new NullReferenceException("Cannot find integer property data");
			}

			var result = base.Compile();

			result.Add(CreateInt32DataElement(ValueAttributeName, data.Value));

			return result;
		}
	}
}
