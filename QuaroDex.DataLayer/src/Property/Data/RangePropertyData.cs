/*
 * Two range types keep a lower and an upper bound and store both in one 'value' attribute, joined
 * by a comma. Load splits that text and parses the parts in the same order, so Save and Load must
 * change together. IsExposed is copied by Clone and read from 'is_exposed' but plays no part in
 * equality. Neither type overrides ApplyConstraintsFromViewData.
 */
using System;
using System.Globalization;
using System.Xml.Linq;
using BelraLor.Helpers;

namespace QuaroDex.DataLayer.Property.Data
{
	/// <summary>
	/// Float range, saved in the 'value' attribute as "lower,upper".
	/// </summary>
	public class FloatRangePropertyData : PropertyData
	{
		public FloatRangePropertyData(Property owner) : base(owner)
		{
		}

		public float Lower { get; set; }

		public float Upper { get; set; }

		public override PropertyData Clone(Property owner)
		{
			return new FloatRangePropertyData(owner) { Lower = Lower, Upper = Upper, IsExposed = IsExposed };
		}

		public override object Save()
		{
			return new XAttribute("value", Lower.ToString(GlobalizationHelper.NumberFormatInfo) + "," + Upper.ToString(GlobalizationHelper.NumberFormatInfo));
		}

		public override PropertyData Load(XElement item)
		{
			if (item == null)
				throw new ArgumentNullException("item");

			if (item.Attribute("value") != null)
			{
				// A value with no comma yields one element, so reading values[1] throws
				// IndexOutOfRangeException; any parts after the second are ignored.
				var values = item.Attribute("value").Value.Split(',');
				Lower = float.Parse(values[0], NumberStyles.Float, GlobalizationHelper.NumberFormatInfo);
				Upper = float.Parse(values[1], NumberStyles.Float, GlobalizationHelper.NumberFormatInfo);
			}
			if (item.Attribute("is_exposed") != null)
				IsExposed = bool.Parse(item.Attribute("is_exposed").Value);
			return this;
		}

		public override bool Equals(object obj)
		{
			var data = obj as FloatRangePropertyData;
			return data != null && data.Lower == Lower && data.Upper == Upper;
		}

		public override int GetHashCode()
		{
			// XOR gives equal ranges equal hashes, and swapped bounds such as 1,2 and 2,1 share
			// one too.
			return Lower.GetHashCode() ^ Upper.GetHashCode();
		}
	}

	/// <summary>
	/// Integer range, saved in the 'value' attribute as "lower,upper".
	/// </summary>
	public class IntegerRangePropertyData : PropertyData
	{
		public IntegerRangePropertyData(Property owner) : base(owner)
		{
		}

		public int Lower { get; set; }

		public int Upper { get; set; }

		public override PropertyData Clone(Property owner)
		{
			return new IntegerRangePropertyData(owner) { Lower = Lower, Upper = Upper, IsExposed = IsExposed };
		}

		public override object Save()
		{
			// Lower 3 and Upper 7 are saved as "3,7".
			return new XAttribute("value", Lower + "," + Upper);
		}

		public override PropertyData Load(XElement item)
		{
			if (item == null)
				throw new ArgumentNullException("item");

			if (item.Attribute("value") != null)
			{
				var values = item.Attribute("value").Value.Split(',');
				Lower = int.Parse(values[0]);
				Upper = int.Parse(values[1]);
			}
			if (item.Attribute("is_exposed") != null)
				IsExposed = bool.Parse(item.Attribute("is_exposed").Value);
			return this;
		}

		public override bool Equals(object obj)
		{
			var data = obj as IntegerRangePropertyData;
			return data != null && data.Lower == Lower && data.Upper == Upper;
		}

		public override int GetHashCode()
		{
			// Shifting Upper by 16 bits keeps swapped bounds apart: 1 ^ (2 << 16) is 131073, while
			// 2 ^ (1 << 16) is 65538.
			return Lower ^ (Upper << 16);
		}
	}
}
