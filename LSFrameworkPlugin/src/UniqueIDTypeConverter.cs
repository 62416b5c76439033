/*
 * Shows resource id properties in a property grid as resource names and offers the ids of one
 * resource type as choices. The base converter maps an id to a name through
 * ResourceManager.Instance. Subclasses only override ResourceType to choose which resources are
 * listed, and the base, which has no type, offers no list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace DortaLor
{
    /// <summary>
    /// Shows a resource id property as the name of the resource, and offers the ids of the
    /// resources of the converter's type.
    /// </summary>
    public class UniqueIDTypeConverter : TypeConverter
    {
        /// <summary>
        /// The type of the resources offered; null offers none.
        /// </summary>
        protected virtual ls.EResourceType? ResourceType
        {
            get { return null; }
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            Guid id;
            // Any value whose text parses as a GUID is looked up. Values that don't parse, and ids
            // with no matching resource, fall through to the base conversion.
            if (destinationType == typeof(string) && value != null && Guid.TryParse(value.ToString(), out id))
            {
                Resource resource = ResourceManager.Instance.GetResource(id);
                if (resource != null)
                    return resource.Name;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // With no type set, the grid offers no drop-down.
            return ResourceType.HasValue;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Ids are collected as GUID strings in the manager's enumeration order, filtered by
            // engine resource type. A null type, or no matching resources, gives an empty
            // collection.
            List<string> ids = new List<string>();
            if (ResourceType.HasValue)
            {
                foreach (Resource resource in ResourceManager.Instance.GetResources().Values)
                {
                    if (resource.GetResourceType() == ResourceType.Value)
                        ids.Add(resource.GUID.ToString());
                }
            }
            return new StandardValuesCollection(ids);
        }
    }

    /// <summary>
    /// Each subclass only chooses the engine resource type; conversion and listing come from
    /// UniqueIDTypeConverter.
    /// </summary>
    public class VisualResourceTypeConverter : UniqueIDTypeConverter
    {
        protected override ls.EResourceType? ResourceType { get { return ls.EResourceType.VISUAL; } }
    }

    public class PhysicsResourceTypeConverter : UniqueIDTypeConverter
    {
        protected override ls.EResourceType? ResourceType { get { return ls.EResourceType.PHYSICS; } }
    }

    public class MaterialResourceIDTypeConverter : UniqueIDTypeConverter
    {
        protected override ls.EResourceType? ResourceType { get { return ls.EResourceType.MATERIAL; } }
    }

    public class MeshProxyResourceIDTypeConverter : UniqueIDTypeConverter
    {
        protected override ls.EResourceType? ResourceType { get { return ls.EResourceType.MESHPROXY; } }
    }

    public class AtmosphereResourceIDTypeConverter : UniqueIDTypeConverter
    {
        protected override ls.EResourceType? ResourceType { get { return ls.EResourceType.ATMOSPHERE; } }
    }

    public class VisualSetResourceIDTypeConverter : UniqueIDTypeConverter
    {
        protected override ls.EResourceType? ResourceType { get { return ls.EResourceType.RES_VISUALSET; } }
    }
}
