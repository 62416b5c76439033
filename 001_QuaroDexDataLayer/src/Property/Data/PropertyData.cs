using QuaroDex.DataLayer.Property.Definitions;

namespace QuaroDex.DataLayer.Property.Data
{
	/// <summary>
	/// Adds no behaviour over StringPropertyData; the subclasses let other code distinguish these
	/// kinds by type.
	/// </summary>
	public class FixedStringPropertyData : StringPropertyData
    {
		public FixedStringPropertyData(Property owner) :
            base(owner)
        {
        }
    }


	public class GuidPropertyData : FixedStringPropertyData
    {
		public GuidPropertyData(Property owner) :
            base(owner)
        {
        }
    }
}
