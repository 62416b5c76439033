/*
 * A list of surface status entries with two text forms: a grid summary "[count] a; b", and a
 * serialized form made of each entry's ToString joined by '|', which FromString reads back. Clone
 * copies each entry, so the copy can be edited apart from the original.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Reflection;

namespace EoCPlugin
{
    [DefaultMember("Item")]
    [TypeConverter(typeof(MSurfaceStatusDataListConverter))]
    public class MSurfaceStatusDataList : List<MSurfaceStatusData>, ICloneable
    {
        private MSurfaceStatusDataList Clone_Internal()
        {
            MSurfaceStatusDataList retVal = new MSurfaceStatusDataList();

            foreach (MSurfaceStatusData statusData in this)
            {
                retVal.Add(statusData.Clone());
            }

            return retVal;
        }

        public string ToDisplayString()
        {
            string retVal = "";

            foreach (MSurfaceStatusData statusData in this)
            {
                if (string.IsNullOrEmpty(retVal))
                {
                    retVal = statusData.ToDisplayString();
                }
                else
                {
                    retVal = retVal + "; " + statusData.ToDisplayString();
                }
            }

            // An empty list gives "[0] " with a trailing space.
            return string.Format("[{0}] {1}", this.Count, retVal);
        }

        /// <summary>
        /// Null, empty or whitespace text gives an empty list, and rows that
        /// MSurfaceStatusData.FromString rejects are left out, so "StatusId:X|Chance:oops" yields
        /// one entry.
        /// </summary>
        public static MSurfaceStatusDataList FromString(string value)
        {
            MSurfaceStatusDataList retVal = new MSurfaceStatusDataList();

            if (!string.IsNullOrWhiteSpace(value))
            {
                string[] rows = value.Split('|');

                foreach (string oneRow in rows)
                {
                    MSurfaceStatusData statusData = MSurfaceStatusData.FromString(oneRow);
                    if (statusData != null)
                    {
                        retVal.Add(statusData);
                    }
                }
            }

            return retVal;
        }

        public override string ToString()
        {
            string retVal = "";

            foreach (MSurfaceStatusData statusData in this)
            {
                if (string.IsNullOrEmpty(retVal))
                {
                    retVal = statusData.ToString();
                }
                else
                {
                    retVal = retVal + "|" + statusData.ToString();
                }
            }

            return retVal;
        }

        /// <summary>
        /// Equal lists have the same count and pairwise-equal entries; MSurfaceStatusData doesn't
        /// override Equals, so entries match only when they are the same objects, and a clone
        /// compares unequal to its source. Every pair is compared even after a mismatch.
        /// </summary>
        public override bool Equals(object obj)
        {
            MSurfaceStatusDataList cast_obj = obj as MSurfaceStatusDataList;
            if (cast_obj != null)
            {

                if (cast_obj.Count == this.Count)
                {
                    bool equalsTotal = true;
                    for (int i = 0; i < cast_obj.Count; ++i)
                    {
                        equalsTotal = cast_obj[i].Equals(this[i]) && equalsTotal;
                    }
                    return equalsTotal;
                }
            }

            return false;
        }

        /// <summary>
        /// A constant hash stays consistent with Equals, and every list shares that one hash value.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }

        public virtual Object Clone()
        {
            return Clone_Internal();
        }
    }
}
