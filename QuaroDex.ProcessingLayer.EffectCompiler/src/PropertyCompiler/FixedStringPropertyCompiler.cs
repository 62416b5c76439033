/*
 * Compiles a StringProperty into the common property element plus one fixed-string value element.
 * That element keeps only the last '|'-separated segment of the first string data entry.
 */
using System;
using System.Xml.Linq;
using QuaroDex.DataLayer.Property;
using QuaroDex.DataLayer.Property.Data;
using QuaroDex.DataLayer.Property.Types;


namespace QuaroDex.ProcessingLayer.EffectCompiler.PropertyCompiler
{
	internal class FixedStringPropertyCompiler : PropertyCompiler
	{
		public FixedStringPropertyCompiler(QuaroDex.DataLayer.Property.Property property)
			: base(property)
		{
			if (!(property is StringProperty))
			{
				throw new ArgumentException("Property should be StringProperty", "property");
			}
		}

		public override XElement Compile()
		{
			var data = property.PropertyData[0] as StringPropertyData;

			if (data == null)
			{
				throw new NullReferenceException("Cannot find string property data");
			}

			var result = base.Compile();

			// Example: "Group|Sub|Name" gives "Name". A string with no '|' is kept whole, and an
			// empty string yields an empty value, because Split then returns one empty segment.
			var values = data.Value.Split('|');
			var value = values[values.Length - 1];
			
			result.Add(CreateFixedStringDataElement(ValueAttributeName, value));

			return result;
		}
	}
}
