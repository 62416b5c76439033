/*
 * Compiles an IntegerRangeProperty into the common property element plus "Min" and "Max" Int32
 * elements. These hold the Lower and Upper bounds of its first data entry, and the constructor
 * rejects other property kinds.
 */
using System;
using System.Xml.Linq;
using QuaroDex.DataLayer.Property;
using QuaroDex.DataLayer.Property.Data;
using QuaroDex.DataLayer.Property.Types;


namespace QuaroDex.ProcessingLayer.EffectCompiler.PropertyCompiler
{
	internal class IntegerRangePropertyCompiler : PropertyCompiler
	{
		/// <summary>
		/// Min carries Lower and Max carries Upper. The bounds are written as stored, so a range
		/// with Lower above Upper passes through unchanged.
		/// </summary>
		private const string MinValueAttributeName = "Min";
		private const string MaxValueAttributeName = "Max";

		public IntegerRangePropertyCompiler(QuaroDex.DataLayer.Property.Property property)
			: base(property)
		{
			if (!(property is IntegerRangeProperty))
			{
				throw new ArgumentException("Property should be IntegerRangeProperty", "property");
			}
		}

		public override XElement Compile()
		{
			var data = property.PropertyData[0] as IntegerRangePropertyData;

			if (data == null)
			{
				throw new NullReferenceException("Cannot find integer range property data");
			}

			var result = base.Compile();

			// Min is added before Max, so the two appear in that order under the property element.
			result.Add(CreateInt32DataElement(MinValueAttributeName, data.Lower),
						CreateInt32DataElement(MaxValueAttributeName, data.Upper)
				);
				
			return result;
		}
	}
}
