/*
 * Converts a semicolon-separated string of speaker group names into a string that keeps only names
 * matching an available speaker group, each spelled as that group's DisplayName.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using AlreRio;

namespace EoCPlugin
{
    public class MSpeakerGroupConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context,
           System.Globalization.CultureInfo culture, object value)
        {

            if (value.GetType() == typeof(string))
            {
                string[] groups = ((string)value).Split(';');

                string result = "";

                List<MSpeakerGroup> allGroups = MSpeakerGroupManager.Instance.GetAvailableSpeakerGroups();

                for (int i = 0; i < groups.Length; i++)
                {
                    string group = groups[i];

                    foreach(var avGroup in allGroups)
                    {
                        // Matching ignores case, so "foo;BAR;baz" with groups Foo and Bar yields
                        // "Foo;Bar": unknown names are dropped, and a name repeated in the input
                        // is appended again.
                        if(String.Compare(avGroup.DisplayName, group, true) == 0)
                        {
                            // The separator is added only between entries, so empty input or no
                            // matches gives "".
                            if (result.Length != 0)
                            {
                                result += ";";
                            }

                            result += avGroup.DisplayName;
                        }
                    }
                }


                return result;
            }

            return base.ConvertFrom(context, culture, value);
        }
    }
}
