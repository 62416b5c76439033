/*
 * MStringList gives a string list element-wise equality, and MStringListTextConverter reuses
 * DortaLor's converter by copying items into a DortaLor.MStringList before conversion to text and
 * copying parsed items back into an MStringList afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;
using System.ComponentModel.Design;
using System.Drawing.Design;
using Newtonsoft.Json;

namespace EoCPlugin
{
    public class MStringList : List<string>
    {
        /// <summary>
        /// Lists are equal only when the other object is an MStringList of the same count whose
        /// strings match index by index; for example ["a","b"] against ["a","c"] gives false at
        /// index 1.
        /// </summary>
        public override bool Equals(object obj)
        {
            bool equal = true;
            MStringList compareList = obj as MStringList;
            if (compareList == null || compareList.Count != this.Count)
            {
                return false;
            }
            if (compareList != null)
            {
                for (int i = 0; i < compareList.Count; i++)
                {
                    equal &= compareList[i].Equals(this[i]);
                }
            }
            return equal;
        }
    }

    /// <summary>
    /// DortaLor's MStringListConverter for this plugin's own list: the same "a;b;" text, read
    /// back as an EoCPlugin.MStringList.
    /// </summary>
    public class MStringListTextConverter : DortaLor.MStringListConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            DortaLor.MStringList list = new DortaLor.MStringList();
            // A value that is not an MStringList, null included, converts as an empty list.
            list.AddRange(value as MStringList ?? new MStringList());
            return base.ConvertTo(context, culture, list, destType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            MStringList list = new MStringList();
            // The base result is copied so callers receive this plugin's list type.
            list.AddRange((DortaLor.MStringList)base.ConvertFrom(context, culture, value));
            return list;
        }
    }
}
