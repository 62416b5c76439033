using System;

namespace QuaroDex.DataLayer.Property.Data
{
	/// <summary>
	/// Helpers for values kept in property data: resource references stored as
	/// "ResourceName &lt;ResourceId&gt;" and ranges kept in order.
	/// </summary>
	public static class PropertyDataHelper
	{
		public static string GetResourceString(string resourceName, Guid resourceId)
		{
			return string.Format("{0} <{1}>", resourceName, resourceId);
		}

		/// <summary>
		/// Reads "ResourceName &lt;ResourceId&gt;"; false when the text has no id in angle brackets
		/// at its end.
		/// </summary>
		public static bool ParseResourceNameAndId(string value, out string resourceName, out Guid resourceId)
		{
			resourceName = null;
			resourceId = Guid.Empty;
			if (string.IsNullOrEmpty(value))
				return false;

			var trimmed = value.Trim();
			var start = trimmed.LastIndexOf('<');
			if (start < 0 || !trimmed.EndsWith(">") || !Guid.TryParse(trimmed.Substring(start + 1, trimmed.Length - start - 2), out resourceId))
				return false;

			resourceName = trimmed.Substring(0, start).Trim();
			return true;
		}

		/// <summary>
		/// Keeps lower &lt;= upper by moving the end that was not edited.
		/// </summary>
		public static void NormalizeMinMax(ref int lower, ref int upper, bool lowerChanged)
		{
			if (lower > upper)
			{
				if (lowerChanged)
					upper = lower;
				else
					lower = upper;
			}
		}

		/// <summary>
		/// Keeps the ends at least minDistance apart and, when given, inside min..max; the end
		/// that was not edited moves first.
		/// </summary>
		public static void NormalizeMinMax(ref float lower, ref float upper, bool lowerChanged, float minDistance, float? min, float? max)
		{
			if (upper - lower < minDistance)
			{
				if (lowerChanged)
					upper = lower + minDistance;
				else
					lower = upper - minDistance;
			}

			if (max.HasValue && upper > max.Value)
			{
				upper = max.Value;
				lower = Math.Min(lower, upper - minDistance);
			}

			if (min.HasValue && lower < min.Value)
			{
				lower = min.Value;
				upper = Math.Max(upper, lower + minDistance);
			}
		}
	}
}
