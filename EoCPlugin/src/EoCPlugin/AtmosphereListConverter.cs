using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using EditorFramework.TypeConverters;
using EoCPluginCSharp;

namespace EoCPlugin
{
	/// <summary>
	/// A converter to convert atmosphere lists to a string.
	/// </summary>
	public class AtmosphereListConverter : TypeConverter
	{
		/// <summary>
		/// Returns whether this converter can convert the object to the specified type,
		/// using the specified context.
		/// </summary>
		/// <param name="context">An <see cref="System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="sourceType">A <see cref="System.Type"/> that represents the type you want to convert from.</param>
		/// <returns>True if this converter can perform the conversion; otherwise, false</returns>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// String is accepted as a source, but ConvertFrom is not overridden, so the base
			// TypeConverter does that work.
			if (sourceType == typeof(string))
			{
				return true;
			}

			return base.CanConvertFrom(context, sourceType);
		}

		/// <summary>
		/// Returns whether this converter can convert the object to the specified type,
		/// using the specified context.
		/// </summary>
		/// <param name="context">An <see cref="System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="destType">A <see cref="System.Type"/> that represents the type you want to convert to.</param>
		/// <returns>True if this converter can perform the conversion; otherwise, false</returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
		{
			// Strings are handled by ConvertTo below. Other destination types are left to the base
			// converter.
			if (destType == typeof(string))
			{
				return true;
			}

			return base.CanConvertTo(context, destType);
		}

		/// <summary>
		/// Converts the given value object to the specified type, using the specified context and culture information.
		/// </summary>
		/// <param name="context">An <see cref="System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="culture">A <see cref="System.Globalization.CultureInfo"/>. If null is passed, the current culture is assumed.</param>
		/// <param name="value">The <see cref="object"/> to convert.</param>
		/// <param name="destinationType">The <see cref="System.Type"/> to convert the <paramref name="value"/> parameter to.</param>
		/// <returns>An <see cref="object"/> that represents the converted value.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			// The exact type check means subclasses of AtmosphereList fall through to the base
			// converter.
			if (destinationType == typeof(string) && value.GetType() == typeof(AtmosphereList))
			{
				List<string> names = new List<string>();
				// Names are listed in the order of Values and are not deduplicated.
				foreach (Resource atmosphere in (value as AtmosphereList).Values)
				{
					names.Add(atmosphere.Name);
				}

				// For example, two atmospheres named "Dusk" and "Fog" give "[2] Dusk, Fog". An
				// empty list gives "[0] ".
				return "[" + names.Count + "] " + String.Join(", ", names.ToArray());
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
