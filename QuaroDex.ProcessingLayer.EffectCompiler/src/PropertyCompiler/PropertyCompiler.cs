/*
 * Base for the per-type property compilers; it builds the shared "Property" element that each
 * subclass extends with its value elements. Compile writes the property's full name from the
 * component factory's compilation table. It also writes the name of the first module attribute
 * bound to the property's id, or an empty string if there is none. Last comes a one-byte type code
 * mapped from the class of the property's type definition. An Input element is added when the
 * property has an input, and a parameters element when the component exposes an attribute for the
 * property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using QuaroDex.DataLayer.Property;
using QuaroDex.DataLayer.Property.Types;


namespace QuaroDex.ProcessingLayer.EffectCompiler.PropertyCompiler
{
	internal abstract class PropertyCompiler : BaseCompiler
	{
		/// <summary>
		/// Maps property-type classes to the type code written as a byte. Several editor types
		/// share a code: DropDownList and IntegerSlider both write Integer, and the Custom, Fixed
		/// and Guid string types all write FixedString. A type missing here makes Compile throw
		/// KeyNotFoundException.
		/// </summary>
		private static readonly Dictionary<Type, PropertyType> propertyTypes = new Dictionary<Type, PropertyType>
			{
				{ typeof(BooleanPropertyType), PropertyType.ePropertyType_Boolean },
				{ typeof(ColorRampPropertyType), PropertyType.ePropertyType_ColorARGBKeyFrame },
				{ typeof(CustomStringPropertyType), PropertyType.ePropertyType_FixedString },
				{ typeof(DropDownListPropertyType), PropertyType.ePropertyType_Integer },
				{ typeof(FileNamePropertyType), PropertyType.ePropertyType_String },
				{ typeof(FixedFunctionPropertyType), PropertyType.ePropertyType_FixedFunction },
				{ typeof(FloatSliderPropertyType), PropertyType.ePropertyType_Float },
				{ typeof(FloatRampPropertyType), PropertyType.ePropertyType_FloatKeyFrame },
				{ typeof(FloatRangeSliderPropertyType), PropertyType.ePropertyType_FloatRange },
				{ typeof(IntegerSliderPropertyType), PropertyType.ePropertyType_Integer },
				{ typeof(IntegerRangeSliderPropertyType), PropertyType.ePropertyType_IntegerRange },
				{ typeof(TextPropertyType), PropertyType.ePropertyType_String },
				{ typeof(Vector3PropertyType), PropertyType.ePropertyType_Vector3 },
				{ typeof(FixedStringPropertyType), PropertyType.ePropertyType_FixedString },
                { typeof(GuidPropertyType), PropertyType.ePropertyType_FixedString },
			};

		private const string AttributeName = "AttributeName";
		private const string InputAttributeName = "Input";

		protected readonly QuaroDex.DataLayer.Property.Property property;

		/// <summary>
		/// The caller sets this before Compile. Compile reads ComponentFactory and ExposedModules
		/// from it, so leaving it null makes Compile throw.
		/// </summary>
		public DataLayer.Component Component
		{
			get;
			set;
		}

		public PropertyCompiler(QuaroDex.DataLayer.Property.Property property)
			: base("Property")
		{
			if (property == null)
			{
				throw new ArgumentNullException("property");
			}

			this.property = property;
		}

		public override XElement Compile()
		{
			var result = base.Compile();

			// Every module of the owner's module definition is searched, and the first attribute
			// whose PropertyId matches is taken. When several match, the one chosen follows the
			// dictionaries' enumeration order.
			var propertyAttribute = property.Owner.PropertyDefinitionContainer.ComponentDefinition
				.ModuleDefinition.Modules.Values.SelectMany(module => module.ModuleAttributeDefinitions.Values)
				.SelectMany(attributeDefinition => attributeDefinition.Values)
				.FirstOrDefault(attribute => attribute.PropertyId == property.Id);

        	var attributeName = propertyAttribute != null ? propertyAttribute.Name : "";

			// PropertiesForCompilation is indexed by property id, so a property missing from the
			// factory's table throws KeyNotFoundException.
			result.Add(CreateFixedStringDataElement(FullNameAttributeName, Component.ComponentFactory.Properties.PropertiesForCompilation[property.Id].FullName),
				CreateFixedStringDataElement(AttributeName, attributeName),
				CreateUint8DataElement(TypeAttributeName, (byte)propertyTypes[property.PropertyDefinition.PropertyType.GetType()]));

			if (property.HasInput)
				result.Add(CreateFixedStringDataElement(InputAttributeName, property.Input.Name));

			// The exposed attribute is matched by property id. If ParametersCompiler returns null,
			// nothing is added.
			var parentAttribute = Component.ExposedModules.SelectMany(module => module.ExposedAttributes).
									FirstOrDefault(attr => attr.Property.Id == property.Id);

			if (parentAttribute != null)
			{
				var parametersCompiler = new ParametersCompiler(parentAttribute);
				var parametersElement = parametersCompiler.Compile();
				if (parametersElement != null)
				{
					result.Add(parametersElement);
				}
			}

			return result;
		}
	}
}
