using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace QuaroDex.DataLayer.Property
{
	/// <summary>
	/// Big daddy of all property externals defined in core components
	/// </summary>
	public abstract class Property
	{
		/// <summary>
		/// Creates a new property data instance matching this property.
		/// </summary>
		public abstract Data.PropertyData CreatePropertyData();

		/// <summary>
		/// Retrieves the optional id of the property definition on wich this property is based.
		/// </summary>
		public Guid Id
		{
			get { return id; }
		}

		/// <summary>
		/// Can this property be linked to an external component ?
		/// </summary>
		public virtual bool Linkable
		{
			get { return false; }
		}

		/// <summary>
		/// Does it have a fixed size ?
		/// If yes we can omit the size-bloc in declaration
		/// ex:
		///  bool12 size-bloc is useless since (bool12 == bool of 12 elements)
		/// </summary>
		public virtual bool IsFixedSize
		{
			get { return false; }
		}

		/// <summary>
		/// Retrieves the name of the property.
		/// </summary>
		public string FullName
		{
			get
			{
			    // Built outward from the definition name, each enclosing group prepending "Name."
			    // until the root group (which has no parent) is reached, so the root's name never
			    // appears; e.g. group "Light" under root gives "Light.Color".
			    var fullName = new StringBuilder(PropertyDefinition.Name);
				// Finds the group by this property's id, so Owner and its RootPropertyGroup must
				// be set before reading this; a property in no group yields the bare definition
				// name.
				var grp = Owner.RootPropertyGroup.FindPropertyGroup(Id);
				// loop from present group to root group: all these groups have to be part of the full property name
				while (grp != null && grp.Parent != null)
				{
					fullName.Insert(0, '.');
					fullName.Insert(0, grp.Name);
					grp = grp.Parent;
				}
				return fullName.ToString();
			}
		}

		/// <summary>
		/// Retrieves the owner of the property.
		/// Typically a ComponentFactory, but can also be another property factory.
		/// </summary>
		public PropertyContainer Owner
		{
			get { return owner; }
			set
			{
				// Keeps Owner and the owner's Properties dictionary in step: leaving an owner
				// removes the entry by Id, joining one adds or replaces the entry under the same
				// Id.
				if (owner != value)
				{
					if (owner != null)
						owner.Properties.Remove(Id);
					owner = value;
					if (owner != null)
						owner.Properties[Id] = this;
				}
			}
		}

		/// <summary>
		/// Retrieves the external definition on which this properties data are based.
		/// </summary>
		public Definitions.PropertyDefinition PropertyDefinition
		{
			get;
			private set;
		}

		/// <summary>
		/// Retrieves or sets the input of this property.
		/// This is typically used when this exported property is plugged into
		/// another input in the diagram.
		/// </summary>
		public Input Input
		{
			get;
			set;
		}

		/// <summary>
		/// Indicates whether this property has an input plugged into it.
		/// </summary>
		public bool HasInput
		{
			get { return Input != null; }
		}

		/// <summary>
		/// Retrieves the property data
		/// </summary>
		public Dictionary<Guid, Dictionary<Guid, Data.PropertyData>> DataStore
		{
			get { return dataStore; }
		}

		/// <summary>
		/// Retrieves the property view data
		/// </summary>
		public Dictionary<Guid, ViewData.PropertyViewData> ViewDataStore
		{
			get { return viewDataStore; }
		}

		/// <summary>
		/// Retrieves the specialisation states of the property per platforms
		/// </summary>
		public Dictionary<Guid, bool> ExpandedStates
		{
			get { return expandedStates; }
		}



		/// <summary>
		/// Flattens every platform and level-of-detail entry into one list, in dictionary order;
		/// nothing is filtered, so null entries pass through.
		/// </summary>
		public List<Data.PropertyData> PropertyData
		{
			get
			{
				var pds = new List<Data.PropertyData>();
				foreach (var platPd in this.dataStore)
				{
					foreach (var lodPd in platPd.Value)
					{
						pds.Add(lodPd.Value);
					}
				}

				return pds;
			}
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="propertyDefinition">meta-data associated to this property about declaration, serialization...</param>
		public Property(Definitions.PropertyDefinition propertyDefinition)
		{
			this.PropertyDefinition = propertyDefinition;
			// Id comes from the definition here but is overwritten by Load, so the two can diverge
			// after loading.
			id = propertyDefinition.Id;

			// Add the default value of attribute as specified in the meta-data
			foreach (var pData in propertyDefinition.PropertyData)
				SetData(pData.Key, LodCategory.DefaultLevelOfDetailsId, pData.Value);

			// Now define data store and view data store for non-root platform
			Specialize(Platforms.DefaultPlatform.PlatformId);
		}

		public void SetData(Guid platformId, Guid lodId, Data.PropertyData propertyData)
		{
			// See if this Platform exists in this property
			if (!this.dataStore.ContainsKey(platformId))
				Specialize(platformId);

			// Set the data for this platform
			Dictionary<Guid, Data.PropertyData> dataSet = this.dataStore[platformId];
			if (dataSet != null)
			{
				if (!dataSet.ContainsKey(lodId))
				{
					dataSet.Add(lodId, propertyData);
				}
				else
				{
					dataSet[lodId] = propertyData;
				}
			}
		}

		/// <summary>
		/// Reading creates a fresh data object for a missing level of detail on a known platform;
		/// an unknown platform falls back to the default platform, and only an unknown default
		/// platform throws.
		/// </summary>
		public Data.PropertyData GetData(Guid platformId, Guid levelOfDetailsId)
		{
			if (this.dataStore.ContainsKey(platformId))
			{
				if (!this.dataStore[platformId].ContainsKey(levelOfDetailsId))
				{
					this.dataStore[platformId].Add(levelOfDetailsId, CreatePropertyData());
				}

				return dataStore[platformId][levelOfDetailsId];
			}

			if (platformId != Platforms.DefaultPlatform.PlatformId)
				return GetData(Platforms.DefaultPlatform.PlatformId, levelOfDetailsId);

			throw new Exception("Invalid platform id = " + platformId);
		}

		/// <summary>
		/// Accepts either ready view data or a raw object; a raw object is converted through a new
		/// view data of the property type.
		/// </summary>
		public void SetViewData(Guid platformId, object rawData)
		{
			// This code is here for old version of BB files, and can be
			// considered as a bad practice.
			var viewData = rawData as ViewData.PropertyViewData;
			if (viewData == null)
			{
				// first we try to find the specialized property
				viewData = PropertyDefinition.PropertyType.CreateViewData();
				viewData.FromObject(rawData);
			}

			// Set the viewData
			if (!this.viewDataStore.ContainsKey(platformId))
			{
				this.viewDataStore.Add(platformId, viewData);
			}
			else
			{
				this.viewDataStore[platformId] = viewData;
			}
		}

		/// <summary>
		/// Falls back to the definition's view data when this property has none stored for the
		/// platform.
		/// </summary>
		public ViewData.PropertyViewData GetViewData(Guid platformId)
		{
			if (this.viewDataStore.ContainsKey(platformId))
				return this.viewDataStore[platformId];

			return PropertyDefinition.GetViewData(platformId);
		}

		public T GetViewData<T>(Guid platformId)
			where T : ViewData.PropertyViewData
		{
			return GetViewData(platformId) as T;
		}

		/// <summary>
		/// Gets all the property data values from default platform, plus the specified ones, according to arguments.
		/// </summary>
		/// <param name="platformId">Platform to get the data from.</param>
		/// <param name="levelOfDetailsCategory">In case of LOD handled property, 
		/// the level of detail category we are getting the data from.</param>
		/// <returns>One, or more, property data</returns>
		public List<Data.PropertyData> GetPropertyDataForSpecifiedLevelOfDetails(Guid platformId, LodCategory levelOfDetailsCategory)
		{
			// Throws KeyNotFoundException if the chosen platform has no default level-of-detail
			// entry.
			var levelOfDetailsData = GetPropertyDataForAllLevelOfDetails(platformId);
			Data.PropertyData defaultPropertyData = levelOfDetailsData[LodCategory.DefaultLevelOfDetailsId];

			// The default entry always comes first; each requested level of detail then adds one
			// entry, reusing the last found value when a level has no data of its own. E.g. levels
			// A, B with only A stored gives [default, A, A].
			var result = new List<Data.PropertyData> { defaultPropertyData };
			if (levelOfDetailsCategory != null && PropertyDefinition.AllowLevelsOfDetails)
			{
				levelOfDetailsCategory.LevelsOfDetailsIds.ForEach(levelOfDetailsId =>
				{
					if (levelOfDetailsData.ContainsKey(levelOfDetailsId))
						defaultPropertyData = levelOfDetailsData[levelOfDetailsId];
					result.Add(defaultPropertyData);
				});
			}

			return result;
		}

		private Dictionary<Guid, Data.PropertyData> GetPropertyDataForAllLevelOfDetails(Guid platformId)
		{
			Dictionary<Guid, Data.PropertyData> levelOfDetailsData;

			// If unspecified, we use the default platform.
			if (!DataStore.TryGetValue(platformId, out levelOfDetailsData))
				levelOfDetailsData = DataStore[Platforms.DefaultPlatform.PlatformId];

			return levelOfDetailsData;
		}

		public void Specialize(Guid platformID)
		{
			// Verify that the platform doesn't already exist
			if (!this.dataStore.ContainsKey(platformID))
			{
				// Add the default platform which is the empty guid
				Dictionary<Guid, Data.PropertyData> levelOfDetailData = new Dictionary<Guid, Data.PropertyData>();
				// Seeding from the Guid.Empty platform requires that platform to hold a Guid.Empty
				// level of detail, or the indexer throws.
				if (this.dataStore.ContainsKey(Guid.Empty))
				{
					// Clone the data from the default platform ( which is the empty guid )
					Data.PropertyData pd = this.dataStore[Guid.Empty][Guid.Empty].Clone(this);
					levelOfDetailData.Add(Guid.Empty, pd);
				}
				else
				{
					levelOfDetailData.Add(Guid.Empty, CreatePropertyData());
				}
				this.dataStore.Add(platformID, levelOfDetailData);
			}

            // Runs even for existing platforms so every specialised platform gets a collapsed
            // expanded state.
            if (!expandedStates.ContainsKey(platformID))
            {
                expandedStates.Add(platformID, false);
            }
		}

		/// <summary>
		/// Clears the data, the view data and the input of this property.
		/// </summary>
		public void Clear()
		{
			// Expanded states are kept, so Load can only update states for platforms already
			// known.
			dataStore.Clear();
			viewDataStore.Clear();
			Input = null;
		}

		/// <summary>
		/// Retrieves the root element of this property in xml structure.
		/// </summary>
		public XElement Save()
		{
			XElement propertyElement = new XElement("property",
				new XAttribute("id", this.id));

			// Save input id
			if (HasInput)
				propertyElement.Add(new XAttribute("input", Input.Id.ToString()));

			// save property data
			XElement datumElement = new XElement("data");
			propertyElement.Add(datumElement);
			foreach (var pd in PropertyData)
			{
				datumElement.Add(new XElement("datum",
					new XAttribute("platform", pd.PlatformID.ToString()),
					new XAttribute("lod", pd.LevelOfDetailsId.ToString()),
					(pd.IsExposed ? new XAttribute("is_exposed", pd.IsExposed.ToString()) : null),
					pd.Save()
					));
			}

			// save property view data
			if (this.viewDataStore.Count > 0)
			{
				XElement viewDataElement = new XElement("viewdata");
				ViewDataStore.Values.ToList().ForEach(pvd => viewDataElement.Add(pvd.Save()));
				propertyElement.Add(viewDataElement);
			}

			// Only expanded platforms are written; collapsed ones are implied by absence.
			if (this.expandedStates.Count > 0)
			{
				foreach (KeyValuePair<Guid, bool> expandedState in expandedStates)
				{
					if (expandedState.Value)
					{
						propertyElement.Add(new XElement("platformmetadata",
							new XAttribute("platform", expandedState.Key.ToString()),
							new XAttribute("expanded", expandedState.Value.ToString())));
					}
				}
			}

			return propertyElement;
		}

		public Property Load(XElement item)
		{
			// Clear before all
			Clear();

			// Read the id of the property
			id = new Guid(item.Attribute("id").Value);

			// See if we have an input
			XAttribute iAtt = item.Attribute("input");
			if (iAtt != null)
			{
				// Inputs are resolved through the owner's component definition, so Owner must be
				// assigned before Load when an input is present.
				if (Owner == null)
					throw new NullReferenceException("Cannot load the input attribute for a property because Owner is null.");
				Input = Owner.PropertyDefinitionContainer.ComponentDefinition.FindInput(new Guid(iAtt.Value));
			}

			// Load platforms metadatas
			var metadatasElements = item.Elements("platformmetadata");
			foreach (var metadataElement in metadatasElements)
			{
				var platformId = new Guid(metadataElement.Attribute("platform").Value);
				// Platforms not yet specialised are skipped, because Clear keeps expanded states
				// but these entries are not created here.
				if (expandedStates.ContainsKey(platformId))
					expandedStates[platformId] = bool.Parse(metadataElement.Attribute("expanded").Value);
			}

			// try to find data elements
			var dataElements =
				from p in item.Descendants("datum")
				where p.Parent.Name == "data" // HACK to select good elements
				select p;
			foreach (var data in dataElements)
			{
				var platformId = new Guid(data.Attribute("platform").Value);

				// Older files without a lod attribute load into the default level of detail.
				var lodId = (data.Attribute("lod") != null ? new Guid(data.Attribute("lod").Value) : Guid.Empty);

				SetData(platformId, lodId, CreatePropertyData().Load(data));
			}

			// try to find viewdata elements
			var viewDataElements =
				from p in item.Descendants("datum")
				where p.Parent.Name == "viewdata" // HACK to select good elements
				select p;
			foreach (var viewData in viewDataElements)
			{
				SetViewData(new Guid(viewData.Attribute("platform").Value), PropertyDefinition.PropertyType.CreateViewData().Load(viewData));
			}

			return this;
		}

		/// <summary>
		/// True only when a definition default exists and every stored level of detail for the
		/// platform equals it; no definition default means false.
		/// </summary>
		public bool HasDefaultValue(Guid platformId)
		{
			bool hasValue = true;

			Data.PropertyData defaultPropertyData = GetDefaultValue(platformId);
			if (defaultPropertyData == null)
			{
				hasValue = false;
			}
			else
			{
				var levelOfDetailsData = GetPropertyDataForAllLevelOfDetails(platformId);
				foreach (Data.PropertyData currentPropertyData in levelOfDetailsData.Values)
				{
					if (defaultPropertyData.Equals(currentPropertyData) == false)
					{
						hasValue = false;
						break;
					}
				}
			}

			return hasValue;
		}

		/// <summary>
		/// Looks in the definition, not the stored data; returns null when neither the platform nor
		/// the default platform has a definition default.
		/// </summary>
		public Data.PropertyData GetDefaultValue(Guid platformId)
		{
			Data.PropertyData r = null;

			// If unspecified, we use the default platform.
			if (!this.PropertyDefinition.PropertyData.TryGetValue(platformId, out r))
			{
				this.PropertyDefinition.PropertyData.TryGetValue(Platforms.DefaultPlatform.PlatformId, out r);
			}

			return r;
		}

		public Property Clone(ComponentDefinition componentDefinition)
		{
            // The clone starts from the definition's defaults, then every stored entry is cloned
            // over it; it gets no owner and no view data.
            var p = this.PropertyDefinition.CreateProperty();
			this.PropertyData
				.Where(e => e != null)
				.ToList().ForEach(e => p.SetData(e.PlatformID, e.LevelOfDetailsId, e.Clone(p)));

            p.ExpandedStates.Clear();
            this.ExpandedStates.ToList().ForEach(s => p.ExpandedStates.Add(s.Key, s.Value));

			// With no input or no component definition the result is null; an input id missing
			// from the target definition also ends up null.
			p.Input = componentDefinition?.FindInput(Input?.Id ?? default(Guid));
            return p;
		}

		#region Variables Declaration
		private PropertyContainer owner;
		private Guid id = Guid.Empty;
		private Dictionary<Guid, Dictionary<Guid, Data.PropertyData>> dataStore = new Dictionary<Guid, Dictionary<Guid, Data.PropertyData>>();
		private Dictionary<Guid, ViewData.PropertyViewData> viewDataStore = new Dictionary<Guid, ViewData.PropertyViewData>();
		private readonly Dictionary<Guid, bool> expandedStates = new Dictionary<Guid, bool>();
		#endregion
	}
}
