using System;

namespace QuaroDex.DataLayer.Property.ViewData
{
	/// <summary>
	/// Contains properties relevants to Boolean property type.
	/// </summary>
	public sealed class BooleanViewData : PropertyViewData
	{
	}
}
