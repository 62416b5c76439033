/*
 * Describes one property of a component as read from and written to a 'property' XML element: its
 * identity, type, flags, per-platform constraints, view data, default data and ramp channels. Load
 * fills the object from XML and Save writes the same layout back, leaving out optional parts that
 * are false, null or empty. The per-platform lookups GetConstraint and GetViewData try the
 * requested platform first and then fall back to the default platform. The PropertyType resolved
 * during Load drives CreateProperty, default data loading, view data loading and the channel type
 * check, so it must be set before those steps run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using QuaroDex.DataLayer.Platforms;
using QuaroDex.DataLayer.Property.Constraints;
using QuaroDex.DataLayer.Property.Data;
using QuaroDex.DataLayer.Property.Types;
using QuaroDex.DataLayer.Property.ViewData;

namespace QuaroDex.DataLayer.Property.Definitions
{
    public class PropertyDefinition
    {
        public string Name { get; set; }
        public Guid Id { get; set; }

        // ToolTip is used for channels
        public string ToolTip { get; set; }
        public string KeyFrameTypeName { get; set; }

        public string GuidTypeName { get; set; }

        public bool Specializable { get; set; }

        public bool AcceptsInput { get; set; }

        public bool AllowLevelsOfDetails { get; set; }

        public bool CanBeCompiled { get; set; }

        /// <summary>
        /// Set by the Type setter and then again by Load from the 'typeid' attribute. It stays null
        /// on a fresh instance, and CreateProperty throws while it is null.
        /// </summary>
        public PropertyType PropertyType { get; private set; }

        public string Type
        {
            get { return type; }
            // A null, empty or unchanged name is ignored, so this setter can never clear the type.
            // A new name is stored before the lookup, so when no type matches it, the name stays
            // changed, PropertyType becomes null and the exception is thrown.
            set
            {
                if (value != type && !string.IsNullOrEmpty(value))
                {
                    type = value;
                    PropertyType = PropertyManager.FindPropertyType(type);

                    if (PropertyType == null)
                    {
                        throw new NullReferenceException("Couldn't find a property type for type name " + type);
                    }
                }
            }
        }

        public List<RampChannel> ChannelsDefinition { get { return channelsDefinition; } }
        /// <summary>
        /// Constraints are grouped first by their exact runtime type and then by platform id, so
        /// each constraint type holds at most one constraint per platform.
        /// </summary>
        public Dictionary<Type, Dictionary<Guid, PropertyConstraint>> PropertyConstraints { get { return propertyConstraints; } }
        /// <summary>
        /// Default data per platform id, filled from the 'data' element in Load. Clear does not
        /// empty it.
        /// </summary>
        public Dictionary<Guid, PropertyData> PropertyData { get { return propertyData; } }
        // Information about dependence of property from platform (ex. camera properties FOV, dist1... should be hidden in high-res platforms)
        public Dictionary<Guid, PropertyViewData> PropertyViewData { get { return propertyViewData; } }

        /// <summary>
        /// Only Load sets this field, and Save writes it as 'typeid', so an instance that was never
        /// loaded writes Guid.Empty.
        /// </summary>
        private Guid typeId;
        private string type;
        /// <summary>
        /// Nullable so that Save can leave out 'keyframetypeid' when Load never saw it.
        /// </summary>
        private Guid? keyFrameTypeId;

        private readonly Dictionary<Type, Dictionary<Guid, PropertyConstraint>> propertyConstraints = new Dictionary<Type, Dictionary<Guid, PropertyConstraint>>();
        private readonly List<RampChannel> channelsDefinition = new List<RampChannel>();
        private readonly Dictionary<Guid, PropertyViewData> propertyViewData = new Dictionary<Guid, PropertyViewData>();
        private readonly Dictionary<Guid, PropertyData> propertyData = new Dictionary<Guid, PropertyData>();

        public PropertyDefinition()
        {
            // Defaults to true. Neither Load nor Save reads or writes this flag.
            CanBeCompiled = true;
        }

        /// <summary>
        /// Empties view data, constraints and channels, but keeps default data and all scalar
        /// settings.
        /// </summary>
        public void Clear()
        {
            PropertyViewData.Clear();
            PropertyConstraints.Clear();
            ChannelsDefinition.Clear();
        }

        /// <summary>
        /// Reads a 'property' element into this instance and returns the same instance. The element
        /// needs 'id' and 'name' attributes and a 'definition' child with 'typeid', 'type' and
        /// 'specializable'; otherwise a FormatException is thrown. Values assigned before a later
        /// step throws stay set.
        /// </summary>
        public PropertyDefinition Load(XElement item)
        {
            if (item.Attribute("id") != null && item.Attribute("name") != null)
            {
                Id = new Guid(item.Attribute("id").Value);
                Name = item.Attribute("name").Value;

                var definitionElement = item.Element("definition");
                if (definitionElement != null &&
                    definitionElement.Attribute("typeid") != null &&
                    definitionElement.Attribute("type") != null &&
                    definitionElement.Attribute("specializable") != null)
                {
                    typeId = new Guid(definitionElement.Attribute("typeid").Value);
                    // Assigning Type resolves PropertyType by name and throws if the name is
                    // unknown. The lookup by type id on the next line then replaces that result,
                    // so the id decides the final type and can leave it null without throwing
                    // here.
                    Type = definitionElement.Attribute("type").Value;
                    PropertyType = PropertyManager.FindPropertyType(typeId);

                    if (definitionElement.Attribute("tooltip") != null)
                    {
                        ToolTip = definitionElement.Attribute("tooltip").Value;
                    }

                    if (definitionElement.Attribute("keyframetype") != null)
                    {
                        KeyFrameTypeName = definitionElement.Attribute("keyframetype").Value;
                    }

                    if (definitionElement.Attribute("keyframetypeid") != null)
                    {
                        this.keyFrameTypeId = new Guid(definitionElement.Attribute("keyframetypeid").Value);
                    }

                    // Unlike the other optional attributes, a missing 'guidtypename' resets the
                    // value to null instead of keeping an earlier one.
                    GuidTypeName =
                        (definitionElement.Attribute("guidtypename") != null) ? definitionElement.Attribute("guidtypename").Value : null;

                    // bool.TryParse accepts 'true' or 'false' in any letter case, and any other
                    // text throws. A missing attribute keeps the current value, which is false on
                    // a fresh instance.
                    if (definitionElement.Attribute("acceptsinput") != null)
                    {
                        bool acceptsInputParsingResult;
                        if (bool.TryParse(definitionElement.Attribute("acceptsinput").Value, out acceptsInputParsingResult))
                        {
                            AcceptsInput = acceptsInputParsingResult;
                        }
                        else
                        {
                            throw new FormatException("Incorrect format of 'definition' tag. 'acceptsinput' attribute should be boolean");
                        }
                    }

                    if (definitionElement.Attribute("allowlod") != null)
                    {
                        bool allowLodParsingResult;
                        if (bool.TryParse(definitionElement.Attribute("allowlod").Value, out allowLodParsingResult))
                        {
                            AllowLevelsOfDetails = allowLodParsingResult;
                        }
                        else
                        {
                            throw new FormatException("Incorrect format of 'definition' tag. 'allowlod' attribute should be boolean");
                        }
                    }

                    bool specializableParsingResult;
                    if (bool.TryParse(definitionElement.Attribute("specializable").Value, out specializableParsingResult))
                    {
                        Specializable = specializableParsingResult;
                    }
                    else
                    {
                        throw new FormatException("Incorrect format of 'definition' tag. 'specializable' attribute should be boolean");
                    }

                    // Clear runs only after every attribute has been read and checked, so a
                    // malformed definition throws before any existing constraints, view data or
                    // channels are discarded.
                    Clear();

                    //< constraints >
                    var constraints = definitionElement.Element("constraints");
                    if (constraints != null)
                    {
                        foreach (var restrictionElement in constraints.Elements("constraint"))
                        {
                            var constraint = PropertyConstraint.Load(restrictionElement);
                            if (!propertyConstraints.ContainsKey(constraint.GetType()))
                            {
                                propertyConstraints.Add(constraint.GetType(), new Dictionary<Guid, PropertyConstraint>());
                            }
                            // Because this uses indexer assignment, a later constraint with the
                            // same type and platform replaces an earlier one instead of throwing.
                            propertyConstraints[constraint.GetType()][constraint.Platform] = constraint;
                        }
                    }

                    var defaultDatum = definitionElement.Element("data");
                    if (defaultDatum != null)
                    {
                        foreach (var itemDatum in defaultDatum.Elements("datum"))
                        {
                            if (itemDatum.Attribute("platform") != null)
                            {
                                var platform = new Guid(itemDatum.Attribute("platform").Value);
                                // Each datum is read through a new Property built from this
                                // definition, so PropertyType must already be resolved. Add throws
                                // ArgumentException when two datums name the same platform.
                                // Because Clear keeps propertyData, it also throws when a platform
                                // is still there from an earlier Load.
                                propertyData.Add(platform, CreateProperty().CreatePropertyData().Load(itemDatum));
                            }
                            else
                            {
                                throw new FormatException("Incorrect format of 'datum' tag. Attribute 'platform' is necessary");
                            }
                        }
                    }

                    //< platform-viewData >
                    var propertyDatum = definitionElement.Element("viewdata");
                    if (propertyDatum != null)
                    {
                        // The 'platform' attribute is read without a null check, so a datum that
                        // lacks it raises NullReferenceException. A repeated platform makes Add
                        // throw ArgumentException.
                        propertyDatum.Elements("datum").ToList().ForEach(e => PropertyViewData.Add(
                                new Guid(e.Attribute("platform").Value), PropertyType.CreateViewData().Load(e)));
                    }

                    //< ramp channels >
                    var channels = definitionElement.Element("channels");
                    if (channels != null)
                    {
                        foreach (var channelsXML in channels.Elements("channel"))
                        {
                            // Channels are created with a null owner because only their definition
                            // is read here. A 'channels' element under any property type other
                            // than FloatRamp or ColorRamp is rejected.
                            if (PropertyType is FloatRampPropertyType)
                            {
                                channelsDefinition.Add((new FloatRampChannel(null)).LoadDefinition(channelsXML));
                            }
                            else if (PropertyType is ColorRampPropertyType)
                            {
                                channelsDefinition.Add((new ColorRampChannel(null)).LoadDefinition(channelsXML));
                            }
                            else
                            {
                                throw new FormatException("Only FloatRamp and ColorRamp properties should contains inner tag 'channels'");
                            }
                        }
                    }
                }
                else
                {
                    throw new FormatException("Incorrect format of 'property' tag. 'property' tag should contains inner 'definition' tag. "
                        + "Also it ('definition') should contains 'typeid', 'type', 'specializable'");
                }
            }
            else
            {
                throw new FormatException("Incorrect format of 'property' tag. 'name' and 'id' attributes are necessary");
            }

            return this;
        }

        /// <summary>
        /// Builds the 'property' element in the layout that Load reads. LINQ to XML skips null
        /// content, which is how optional attributes and empty sections are left out.
        /// 'acceptsinput' and 'allowlod' are written only when true. Name and Type must not be
        /// null, because XAttribute rejects null values.
        /// </summary>
        public XElement Save()
        {
            return new XElement("property",
                new XAttribute("name", Name),
                new XAttribute("id", Id.ToString()),

                new XElement("definition",
                    new XAttribute("typeid", typeId),
                    new XAttribute("type", Type),
                    AcceptsInput ? new XAttribute("acceptsinput", AcceptsInput.ToString()) : null,
                    AllowLevelsOfDetails ? new XAttribute("allowlod", AllowLevelsOfDetails.ToString()) : null,
                    new XAttribute("specializable", Specializable.ToString()),
                    ToolTip != null ? new XAttribute("tooltip", ToolTip) : null,
                    KeyFrameTypeName != null ? new XAttribute("keyframetype", KeyFrameTypeName) : null,
                    keyFrameTypeId.HasValue ? new XAttribute("keyframetypeid", keyFrameTypeId.Value.ToString()) : null,
                    GuidTypeName != null ? new XAttribute("guidtypename", GuidTypeName) : null,
                    //< ramp channels >
                    channelsDefinition.Count > 0 ?
                        new XElement("channels",
                            from c in channelsDefinition
                            select c.SaveDefinition()
                        ) : null,
                    //< constraints >
                    propertyConstraints.Sum(row => row.Value.Count) > 0 ?
                        new XElement("constraints",
                            propertyConstraints.SelectMany(row =>
                            {
                                // The constraints of every type group are flattened into one list.
                                // The section is written only when the count summed over all
                                // groups is above zero; for example, groups holding 0 and 3
                                // constraints give one 'constraints' element with 3 entries.
                                return from pc in row.Value select pc.Value.Save();
                            }).Cast<object>().ToArray()
                        ) : null,
                    //< platform-viewData >
                    propertyViewData.Count > 0 ? new XElement("viewdata", from vd in propertyViewData select vd.Value.Save()) : null,
                    //< default properties >
                    propertyData.Count > 0 ? new XElement("data",
                        from pd in propertyData
                        //< platform-field >
                        select new XElement("datum",
                            new XAttribute("platform", pd.Key.ToString()),
                            pd.Value.Save()
                        )
                    ) : null
                )
            );
        }

        /// <summary>
        /// Throws while PropertyType is null, for example when Load found no type for 'typeid'.
        /// Otherwise the property type builds the Property for this definition.
        /// </summary>
        public Property CreateProperty()
        {
            if (PropertyType == null)
            {
                throw new NullReferenceException("Property definition doesn't have a property type id. Possible reason - missing typeid attribute in the component definition file.");
            }

            return PropertyType.CreateProperty(this);
        }

        /// <summary>
        /// The lookup is keyed by typeof(T) exactly, so a constraint stored under a subclass of T
        /// is not found. The requested platform is tried first and then the default platform. The
        /// result is null when neither has an entry or the stored value is not a T; for example,
        /// with only a default-platform constraint, a request for any platform returns that one.
        /// </summary>
        public T GetConstraint<T>(Guid platformId) where T : PropertyConstraint
        {
            T constraint = null;

            if (PropertyConstraints.ContainsKey(typeof(T)))
            {
                if (PropertyConstraints[typeof(T)].ContainsKey(platformId))
                {
                    constraint = PropertyConstraints[typeof(T)][platformId] as T;
                }
                else if (PropertyConstraints[typeof(T)].ContainsKey(DefaultPlatform.PlatformId))
                {
                    constraint = PropertyConstraints[typeof(T)][DefaultPlatform.PlatformId] as T;
                }
            }

            return constraint;
        }

        /// <summary>
        /// Replaces any constraint of the given type for the platform. The type must strictly
        /// derive from PropertyConstraint, because IsSubclassOf is false for PropertyConstraint
        /// itself. It is built through a constructor that takes one string, value.ToString().
        /// </summary>
        public void AddConstraint(Guid platformId, Object value, Type type)
        {
            if (!type.IsSubclassOf(typeof(PropertyConstraint)))
            {
                throw new InvalidOperationException("Constraint (" + type.ToString() + ") should be derived from PropertyConstraint");
            }

            if (!PropertyConstraints.ContainsKey(type))
                PropertyConstraints.Add(type, new Dictionary<Guid, PropertyConstraint>());

            // The old entry is removed before the new one is built, so if value is null or
            // construction fails, the platform is left with no constraint of this type.
            PropertyConstraints[type].Remove(platformId);

            PropertyConstraints[type].Add(platformId, Activator.CreateInstance(type, value.ToString()) as PropertyConstraint);
        }

        /// <summary>
        /// Falls back to the default platform's view data, and throws when neither the requested
        /// platform nor the default platform has an entry.
        /// </summary>
        public PropertyViewData GetViewData(Guid platformId)
        {
            if (PropertyViewData.ContainsKey(platformId))
                return PropertyViewData[platformId];
            else if (PropertyViewData.ContainsKey(DefaultPlatform.PlatformId))
                return PropertyViewData[DefaultPlatform.PlatformId];

            throw new Exception("PropertyViewData doesn't contain view data for platform = " + platformId + " and default platform");
        }

        /// <summary>
        /// Creates a Property and stores its default value for the default platform as the data for
        /// the default level of detail. The new property is passed as the owner to Clone, so the
        /// stored data belongs to that property.
        /// </summary>
        public Property CreatePropertyWithDefaultData()
        {
            var newProperty = CreateProperty();

            newProperty.SetData(
                PlatformManager.DefaultPlatform.Id,
                LodCategory.DefaultLevelOfDetailsId,
                newProperty.GetDefaultValue(PlatformManager.DefaultPlatform.Id).Clone(newProperty)
            );

            return newProperty;
        }
    }
}
