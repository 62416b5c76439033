/*
 * Compiles a float or colour ramp property into XML. It checks that the property is a ramp
 * subclass, then takes the element built by the base compiler and appends one compiled element per
 * channel of the first data entry under a single children element.
 */
using QuaroDex.ProcessingLayer.EffectCompiler.PropertyDataCompiler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace QuaroDex.ProcessingLayer.EffectCompiler.PropertyCompiler
{
  class RampPropertyCompiler : PropertyCompiler
  {
    const string FrameTypeAttributeName = "FrameType";

    DataLayer.Property.Types.RampProperty RampProperty { get; }

    static Dictionary<Type, PropertyType> rampPropertyTypes = new Dictionary<Type, PropertyType>()
    {
      { typeof(DataLayer.Property.Types.FloatRampProperty), PropertyType.ePropertyType_FloatKeyFrame },
      { typeof(DataLayer.Property.Types.ColorRampProperty), PropertyType.ePropertyType_ColorARGBKeyFrame },
    };

    public RampPropertyCompiler(DataLayer.Property.Property property) : base(property)
    {
      // IsSubclassOf is false for the ramp base type itself, so only derived ramp types pass this
      // check.
      if (property.GetType().IsSubclassOf(typeof(DataLayer.Property.Types.RampProperty)) == false)
      {
        throw new ArgumentException("Property should be RampProperty", "property");
      }

      RampProperty = property as DataLayer.Property.Types.RampProperty;
    }

    public override XElement Compile()
    {
      // Only the first data entry is read. If it is not ramp data, the cast gives null and
      // compiling stops here.
      var propertyData = RampProperty.PropertyData[0] as DataLayer.Property.Data.RampPropertyData;
      if (propertyData == null)
      {
        throw new NullReferenceException("Cannot find ramp property data");
      }
      var channelTypes = propertyData.Channels;

      // First throws if the ramp has no channels, so a channel-less ramp fails here before any XML
      // is built.
      var channelType = channelTypes.First().Type;

      var element = base.Compile();

      // Reuses a children element if the base compiler already made one, so every channel lands
      // under a single children element.
      var childrenItem = element.Elements().FirstOrDefault(child => child.Name == ChildrenTag);
      if (childrenItem == null)
      {
        childrenItem = new XElement(ChildrenTag);
        element.Add(childrenItem);
      }
      
      propertyData.Channels.ForEach(channel =>
      {
        childrenItem.Add(new RampChannelCompiler(channel).Compile());
      });

      return element;
    }
  }
}
