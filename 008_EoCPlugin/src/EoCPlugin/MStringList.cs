using System;
using System.Collections.Generic;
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
        /// Lists are equal only when they have the same length and hold equal strings in the same
        /// order, so a reordered list is not equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            bool equal = true;
            MStringList compareList = obj as MStringList;
            if (compareList == null || compareList.Count != this.Count)
            {
                // A null argument, an argument of another type, or a length mismatch returns false
                // before any element is compared.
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
}
