/*
 * Compiles a FloatProperty into the common property element plus one float value element from its
 * first data entry. The constructor rejects other property kinds.
 */
using System;
using System.Xml.Linq;
using QuaroDex.DataLayer.Property;
using QuaroDex.DataLayer.Property.Data;
using QuaroDex.DataLayer.Property.Types;


namespace QuaroDex.ProcessingLayer.EffectCompiler.PropertyCompiler
{
	internal class FloatPropertyCompiler : PropertyCompiler
	{
		public FloatPropertyCompiler(QuaroDex.DataLayer.Property.Property property)
			: base(property)
		{
			if (!(property is FloatProperty))
			{
				throw new ArgumentException("Property should be FloatProperty", "property");
			}
		}

		public override XElement Compile()
		{
			// The data entry is checked before base.Compile, so a wrong entry type fails before
			// any metadata lookup is done.
			var data = property.PropertyData[0] as FloatPropertyData;

			if (data == null)
			{
				throw new NullReferenceException("Cannot find float property data");
			}

			var result = base.Compile();

			result.Add(CreateFloatDataElement(ValueAttributeName, data.Value));

			return result;
		}
	}
}
