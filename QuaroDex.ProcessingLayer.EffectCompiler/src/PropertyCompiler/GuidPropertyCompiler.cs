/*
 * Compiles a GUID-typed property, stored as a StringProperty, into the common property element
 * plus one fixed-string value element. When the stored string parses in the resource-name-and-id
 * form, only its Guid part is written. Otherwise the string is written unchanged.
 */
using System;
using System.Xml.Linq;
using QuaroDex.DataLayer.Property;
using QuaroDex.DataLayer.Property.Data;
using QuaroDex.DataLayer.Property.Types;
using BelraLor.Helpers;


namespace QuaroDex.ProcessingLayer.EffectCompiler.PropertyCompiler
{
	internal class GuidPropertyCompiler : PropertyCompiler
	{
		public GuidPropertyCompiler(QuaroDex.DataLayer.Property.Property property)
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

            var guidValue = data.Value;
            Guid guid = default(Guid);
            string resourceName = null;
            // Null or empty values skip parsing and are written as they are. Any value that fails
            // this parse is also passed through untouched rather than rejected.
            if (!string.IsNullOrEmpty(guidValue) && PropertyDataHelper.ParseResourceNameAndId(guidValue, out resourceName, out guid))
            {
                // Guid.ToString gives the hyphenated 32-digit form, so the resource name is
                // dropped from the output.
                guidValue = guid.ToString();
            }
			
			result.Add(CreateFixedStringDataElement(ValueAttributeName, guidValue));

			return result;
		}
	}
}
