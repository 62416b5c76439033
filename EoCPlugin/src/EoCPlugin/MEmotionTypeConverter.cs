/*
 * Lets a property grid edit an emotion value. It reports that it can take strings and ints, can
 * write strings, and offers a drop-down list built from GetEmotions.
 */
using System;
using System.CodeDom;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Xml.Serialization;
using AlreRio;
using AlnoTix;

namespace EoCPlugin
{
    public partial class MEmotionTypeConverter : TypeConverter
    {
        #region Methods

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
                return true;
            else if (sourceType == typeof(int))
                return true;
            else
                return base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
                return true;
            else
                return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// True makes the property grid show a drop-down. GetStandardValuesExclusive is not
        /// overridden and the base returns false, so typed values outside the list are still
        /// accepted.
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// The list is rebuilt from GetEmotions on each call, so it is not cached between uses.
        /// </summary>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(GetEmotions());
        }

        #endregion
    }
}
