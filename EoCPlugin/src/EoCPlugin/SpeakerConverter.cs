using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace EoCPlugin
{

    /// <summary>
    /// Combo for displaying speaker entries.
    /// </summary>
    public class SpeakerConverter : TypeConverter
    {
        /// <summary>
        /// Filled once per converter instance, so speakers added to MSpeakerManager later do not
        /// appear in this converter's list.
        /// </summary>
        private ArrayList m_SpeakerList;


        /// <summary>
        /// Constructor.
        /// </summary>
        public SpeakerConverter()
        {
            // Initialize the standard values list.
            m_SpeakerList = new ArrayList();


            // Blank entry lets the property be cleared from the dropdown.
            m_SpeakerList.Add("");

            List<string> l_SpeakerList = MSpeakerManager.Instance.Speakers;

            uint l_uiLimit = (uint)l_SpeakerList.Count;

            for (uint i = 0; i < l_uiLimit; i++)
            {
                m_SpeakerList.Add(l_SpeakerList[(int)i]);
            }

            // Sorting after adding the blank entry keeps it first, since an empty string orders
            // before any non-empty one.
            m_SpeakerList.Sort();
        }

        /// <summary>
        /// Indicates whether this object supports a standard set of values
        /// that can be picked from a list.
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext a)
        {
            return true;
        }


        /// <summary>
        /// Gets the list of objects that this object supports as a standard set of values
        /// that can be picked from a list.
        /// </summary>
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext a)
        {
            return new StandardValuesCollection(m_SpeakerList);
        }


        /// <summary>
        /// Returns a value indicating whether this converter can convert an object in the given
        /// source type to the native type of the converter.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }


        /// <summary>
        /// Converts the given object to the converter's native type.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // A null value throws here before reaching the base conversion.
            if (value.GetType() == typeof(string))
            {
                foreach (object l_Object in m_SpeakerList)
                {
                    // Case-insensitive match returns the listed entry, so typed text takes the
                    // stored spelling of that speaker.
                    if (String.Compare(l_Object.ToString(), value.ToString(), true) == 0)
                    {
                        return l_Object;
                    }
                }

                // Text matching no listed speaker becomes blank rather than a new speaker name.
                return "";
            }

            return base.ConvertFrom(context, culture, value);
        }

    }

}
