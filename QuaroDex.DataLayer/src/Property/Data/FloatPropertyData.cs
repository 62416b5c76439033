/*
 * Holds one float for a property and moves it to and from XML. Save returns a 'value' attribute
 * written with the shared number format, and Load reads 'value' and 'is_exposed' back onto this
 * instance. ApplyConstraintsFromViewData pulls the value into a float slider's range when one is
 * found, for example 7.5 becomes 5 with a range of 0 to 5.
 */
using System;
using System.Globalization;
using System.Xml.Linq;
using BelraLor.Helpers;
using QuaroDex.DataLayer.Property.ViewData;

namespace QuaroDex.DataLayer.Property.Data
{
	/// <summary>
	/// Single float value, saved in the 'value' attribute.
	/// </summary>
	public class FloatPropertyData : PropertyData
	{
		public FloatPropertyData(Property owner) : base(owner)
		{
		}

		public float Value { get; set; }

		public override PropertyData Clone(Property owner)
		{
			return new FloatPropertyData(owner) { Value = Value, IsExposed = IsExposed };
		}

		public override object Save()
		{
			return new XAttribute("value", Value.ToString(GlobalizationHelper.NumberFormatInfo));
		}

		public override PropertyData Load(XElement item)
		{
			if (item == null)
				throw new ArgumentNullException("item");

			if (item.Attribute("value") != null)
				Value = float.Parse(item.Attribute("value").Value, NumberStyles.Float, GlobalizationHelper.NumberFormatInfo);
			if (item.Attribute("is_exposed") != null)
				IsExposed = bool.Parse(item.Attribute("is_exposed").Value);
			return this;
		}

		public override void ApplyConstraintsFromViewData()
		{
			var viewData = FindViewData<FloatSliderViewData>();
			if (viewData != null)
				Value = MathHelper.Clamp(Value, viewData.Minimum, viewData.Maximum);
		}

		public override bool Equals(object obj)
		{
			var data = obj as FloatPropertyData;
			// Only Value takes part, so data differing just in IsExposed or owner compares equal,
			// and GetHashCode below agrees with this.
			return data != null && data.Value == Value;
		}

		public override int GetHashCode()
		{
			return Value.GetHashCode();
		}
	}
}
