/*
 * Compiles a FloatRangeProperty into the common property element plus "Min" and "Max" float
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
	internal class FloatRangePropertyCompiler : PropertyCompiler
	{
		/// <summary>
		/// Min carries Lower and Max carries Upper. Both bounds are written as stored, with no
		/// check that Lower does not exceed Upper.
		/// </summary>
		private const string MinValueAttributeName = "Min";
		private const string MaxValueAttributeName = "Max";

		public FloatRangePropertyCompiler(QuaroDex.DataLayer.Property.Property property)
			: base(property)
		{
			if (!(property is FloatRangeProperty))
			{
				throw new ArgumentException("Property should be FloatRangeProperty", "property");
			}
		}

		public override XElement Compile()
		{
			var data = property.PropertyData[0] as FloatRangePropertyData;

			if (data == null)
			{
				throw new NullReferenceException("Cannot find float range property data");
			}

			var result = base.Compile();

			// Min is added before Max, so the two appear in that order in the output.
			result.Add(CreateFloatDataElement(MinValueAttributeName, data.Lower),
						CreateFloatDataElement(MaxValueAttributeName, data.Upper)
				);
				
			return result;
		}
	}
}
