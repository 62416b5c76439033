using System;
using System.Xml.Linq;
using QuaroDex.DataLayer.Property.Definitions;

namespace QuaroDex.DataLayer.Property.Data
{
	/// <summary>
	/// Value of one property for one platform and level of detail. The platform and level of
	/// detail are where the owner's data store holds this object; data outside it reports where
	/// it was last found, at first the default platform and level of detail.
	/// </summary>
	public abstract class PropertyData
	{
		protected PropertyData(Property owner)
		{
			Owner = owner;
		}

		public Property Owner { get; set; }

		public bool IsExposed { get; set; }

		public Guid PlatformID
		{
			get { return FindKeys().Key; }
		}

		public Guid LevelOfDetailsId
		{
			get { return FindKeys().Value; }
		}

		public abstract PropertyData Clone(Property owner);

		/// <summary>
		/// Content of the 'datum' element: an attribute, an element or an array of them.
		/// </summary>
		public abstract object Save();

		/// <summary>
		/// Reads the value from a 'datum' element.
		/// </summary>
		public abstract PropertyData Load(XElement item);

		/// <summary>
		/// Brings the value inside the limits of the owner's view data; data without limits keeps
		/// its value.
		/// </summary>
		public virtual void ApplyConstraintsFromViewData()
		{
		}

		/// <summary>
		/// The owner's view data for this data's platform, or null when there is none of type T.
		/// </summary>
		protected T FindViewData<T>() where T : ViewData.PropertyViewData
		{
			if (Owner == null)
				return null;

			var platformId = PlatformID;
			var definitionViewData = Owner.PropertyDefinition.PropertyViewData;
			if (!Owner.ViewDataStore.ContainsKey(platformId) && !definitionViewData.ContainsKey(platformId)
				&& !definitionViewData.ContainsKey(Platforms.DefaultPlatform.PlatformId))
				return null;

			return Owner.GetViewData<T>(platformId);
		}

		private System.Collections.Generic.KeyValuePair<Guid, Guid> FindKeys()
		{
			if (Owner != null)
			{
				foreach (var platform in Owner.DataStore)
				{
					foreach (var lod in platform.Value)
					{
						if (ReferenceEquals(lod.Value, this))
						{
							lastKeys = new System.Collections.Generic.KeyValuePair<Guid, Guid>(platform.Key, lod.Key);
							return lastKeys;
						}
					}
				}
			}
			return lastKeys;
		}

		private System.Collections.Generic.KeyValuePair<Guid, Guid> lastKeys =
			new System.Collections.Generic.KeyValuePair<Guid, Guid>(Platforms.DefaultPlatform.PlatformId, LodCategory.DefaultLevelOfDetailsId);
	}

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
