/*
 * Shows a sound property, stored as a GUID string, as the event name of the matching sound
 * resource, and refuses conversion from text so the value cannot be typed in.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using AlnoTix;

namespace DortaLor
{
    public class SoundResourceTypeConverter : TypeConverter
    {
        public SoundResourceTypeConverter()
        {}

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // This method traps conversion from string
            if (sourceType == typeof(string))
                return false;

            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// A string input yields null rather than a parsed value, matching CanConvertFrom's
        /// refusal.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // This method traps conversion from string
            if (value.GetType() == typeof(string))
                return null;

            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Conversion to string is always allowed, so the grid shows the resolved name.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            // This method traps conversion to a string
            if (destType == typeof(string))
                return true;

            return base.CanConvertTo(context, destType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // This method traps conversion to a string
            if (value != null && destinationType == typeof(string) &&
                value.GetType() == typeof(string))
            {
                if (!string.IsNullOrEmpty(value.ToString()))
                {
                    // A malformed string makes the Guid constructor throw, and the exception is
                    // swallowed; a well-formed GUID that names no resource, or names one that is
                    // not a SoundResource, leaves soundResource null. Either way the display
                    // becomes an empty string.
                    SoundResource soundResource = null;
                    try
                    {
                        Guid guid = new Guid((string)value);
                        soundResource = ResourceManager.Instance.GetResource(guid) as SoundResource;
                    }
                    catch (System.Exception)
                    {
                    }

                    if (soundResource != null )
                    {
                        return soundResource.EventName;
                    }
                }
                return "";// we can't convert to string, so we return an empty string
            }

            // Non-string values and other target types fall back to the base converter.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
