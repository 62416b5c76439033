/*
 * Property-grid converters that show a script resource's name in place of the GUID string stored
 * in a property. The name is shown only when the resource's extension matches the one given to the
 * constructor. Text conversion back from a string is refused, so the value cannot be typed in the
 * grid. The two subclasses fix the extension to ".charScript" or ".itemScript".
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using AlnoTix;

namespace DortaLor
{
    public class ScriptResourceTypeConverter : TypeConverter
    {
        string m_Extension;

        public ScriptResourceTypeConverter(string extension)
        {
            m_Extension = extension;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Reporting false for strings stops the grid from accepting typed text.
            if (sourceType == typeof(string))
            {
                return false;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // A string input converts to null instead of being parsed.
            if (value.GetType() == typeof(string))
            {
                return null;
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            if (destType == typeof(string))
            {
                return true;
            }
            return base.CanConvertTo(context, destType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Only a string value converted to string is resolved; everything else falls to the
            // base converter.
            if ((destinationType == typeof(string)) && (value != null) && (value.GetType() == typeof(string)))
            {
                if (!string.IsNullOrEmpty(value.ToString()))
                {
                    // The Guid constructor throws FormatException when the text is not a valid
                    // GUID.
                    Guid guid = new Guid(value.ToString());

                    ScriptResource scriptResource = ResourceManager.Instance.GetResource(guid) as ScriptResource;

                    // Equals on strings is ordinal and case-sensitive. For example, a
                    // ".itemScript" resource under the character converter fails this test and
                    // yields null.
                    if ((scriptResource != null) && (scriptResource.Extension.Equals(m_Extension)))
                    {
                        return scriptResource.Name;
                    }
                }
                // Reached for an empty string, an unknown GUID, a non-script resource, or a
                // mismatched extension.
                return null;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    public class CharacterScriptResourceTypeConverter : ScriptResourceTypeConverter
    {
        public CharacterScriptResourceTypeConverter() : base(".charScript") { }
    }

    public class ItemScriptResourceTypeConverter : ScriptResourceTypeConverter
    {
        public ItemScriptResourceTypeConverter() : base(".itemScript") { }
    }
}
