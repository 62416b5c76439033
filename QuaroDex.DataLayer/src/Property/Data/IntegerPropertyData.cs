/*
 * Holds one integer for a property, writes it as a 'value' attribute and reads 'value' and
 * 'is_exposed' back. ApplyConstraintsFromViewData clamps it to an integer slider's bounds when
 * such view data is found, for example 15 becomes 10 with a range of 0 to 10.
 */
using System;
using System.Xml.Linq;
using BelraLor.Helpers;
using QuaroDex.DataLayer.Property.ViewData;

namespace QuaroDex.DataLayer.Property.Data
{
	/// <summary>
	/// Single integer value, saved in the 'value' attribute; booleans and drop-down lists use it
	/// too.
	/// </summary>
	public class IntegerPropertyData : PropertyData
	{
		public IntegerPropertyData(Property owner) : base(owner)
		{
		}

		public int Value { get; set; }

		public override PropertyData Clone(Property owner)
		{
			return new IntegerPropertyData(owner) { Value = Value, IsExposed = IsExposed };
		}

		public override object Save()
		{
			// Unlike the float data, no format provider is passed here or to int.Parse in Load, so
			// the current culture applies.
			return new XAttribute("value", Value.ToString());
		}

		public override PropertyData Load(XElement item)
		{
			if (item == null)
				throw new ArgumentNullException("item");

			if (item.Attribute("value") != null)
				Value = int.Parse(item.Attribute("value").Value);
			if (item.Attribute("is_exposed") != null)
				IsExposed = bool.Parse(item.Attribute("is_exposed").Value);
			return this;
		}

		public override void ApplyConstraintsFromViewData()
		{
			var viewData = FindViewData<IntegerSliderViewData>();
			if (viewData != null)
				Value = MathHelper.Clamp(Value, viewData.Minimum, viewData.Maximum);
		}

		public override bool Equals(object obj)
		{
			var data = obj as IntegerPropertyData;
			return data != null && data.Value == Value;
		}

		public override int GetHashCode()
		{
			// The value itself is the hash, which matches Equals comparing only Value.
			return Value;
		}
	}
}
