using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using BelraLor.Helpers;

namespace QuaroDex.DataLayer.Property.ViewData
{
	/// <summary>
	/// How the editor shows a property on one platform, saved as a 'datum' element with a
	/// 'platform' attribute. Property types with nothing to set use this class as is.
	/// </summary>
	public class PropertyViewData
	{
		public Guid PlatformId { get; set; }

		/// <summary>
		/// Takes a value of an older file that stored view data as a plain object; this class has
		/// nothing to take from it.
		/// </summary>
		public virtual void FromObject(object rawData)
		{
		}

		public virtual PropertyViewData Load(XElement item)
		{
			if (item == null)
				throw new ArgumentNullException("item");

			if (item.Attribute("platform") != null)
				PlatformId = new Guid(item.Attribute("platform").Value);
			return this;
		}

		public virtual XElement Save()
		{
			return new XElement("datum", new XAttribute("platform", PlatformId.ToString()));
		}

		protected static float ParseFloat(XElement item, string name, float value)
		{
			var attribute = item.Attribute(name);
			return attribute != null ? float.Parse(attribute.Value, NumberStyles.Float, GlobalizationHelper.NumberFormatInfo) : value;
		}

		protected static int ParseInt(XElement item, string name, int value)
		{
			var attribute = item.Attribute(name);
			return attribute != null ? int.Parse(attribute.Value) : value;
		}
	}

	/// <summary>
	/// Slider limits of a float property, saved as 'minimum' and 'maximum'.
	/// </summary>
	public class FloatSliderViewData : PropertyViewData
	{
		public FloatSliderViewData()
		{
			Maximum = 1.0f;
		}

		public float Minimum { get; set; }

		public float Maximum { get; set; }

		public override PropertyViewData Load(XElement item)
		{
			base.Load(item);
			Minimum = ParseFloat(item, "minimum", Minimum);
			Maximum = ParseFloat(item, "maximum", Maximum);
			return this;
		}

		public override XElement Save()
		{
			var element = base.Save();
			element.Add(new XAttribute("minimum", Minimum.ToString(GlobalizationHelper.NumberFormatInfo)),
				new XAttribute("maximum", Maximum.ToString(GlobalizationHelper.NumberFormatInfo)));
			return element;
		}
	}

	public class FloatRangeSliderViewData : FloatSliderViewData
	{
	}

	/// <summary>
	/// Slider limits of an integer property, saved as 'minimum' and 'maximum'.
	/// </summary>
	public class IntegerSliderViewData : PropertyViewData
	{
		public IntegerSliderViewData()
		{
			Maximum = 100;
		}

		public int Minimum { get; set; }

		public int Maximum { get; set; }

		public override PropertyViewData Load(XElement item)
		{
			base.Load(item);
			Minimum = ParseInt(item, "minimum", Minimum);
			Maximum = ParseInt(item, "maximum", Maximum);
			return this;
		}

		public override XElement Save()
		{
			var element = base.Save();
			element.Add(new XAttribute("minimum", Minimum.ToString()), new XAttribute("maximum", Maximum.ToString()));
			return element;
		}
	}

	public class IntegerRangeSliderViewData : IntegerSliderViewData
	{
	}

	/// <summary>
	/// Entries of a drop-down list; the integer value of the property indexes them.
	/// </summary>
	public class DropDownListViewData : PropertyViewData
	{
		private readonly List<string> strings = new List<string>();

		public List<string> Strings
		{
			get { return strings; }
		}

		public override PropertyViewData Load(XElement item)
		{
			base.Load(item);
			strings.Clear();
			strings.AddRange(item.Elements("item").Select(e => e.Attribute("value").Value));
			return this;
		}

		public override XElement Save()
		{
			var element = base.Save();
			element.Add(strings.Select(s => new XElement("item", new XAttribute("value", s))).ToArray());
			return element;
		}
	}
}
